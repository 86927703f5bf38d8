/*
 * Parses one CSV instruction file into ClientInstruction objects and validates them. Each row goes
 * through ReadCSVLine, and any bad row rejects the whole file. Order ("O") and cancel ("C") rows
 * pass through unchanged. "M" rows are checked for duplicates, have their account replaced by a
 * parent contract ID, are grouped by that ID, checked for matching fields and parameters, and
 * merged into one instruction per group. Every returned line then takes the file name as its
 * ClientId, and the caller also uses CheckRepeat on the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WCATSWPF.Const;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Helper;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.OTC;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.CSVClientTrade
{
    public class CSVInstructionReader
    {
        /// <summary>
        ///Read an instruction file
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Returns the instructions read, or null if the file is empty or contains an invalid line</returns>
        public static IEnumerable<ClientInstruction> ReadCSVInstructionFile(string filePath)
        {
            // The reader uses ',' as separator and '"' as quote; the using block disposes it on
            // every return path, including the early null returns.
            using (CSVReader reader = new CSVReader(filePath, ',', '"', false))
            {
                var lineTokens = reader.Lines();
                if (lineTokens == null)
                {
                    return null;
                }
                var lines = lineTokens.ToList();
                if (!lines.Any())
                {
                    return null;
                }
                var fileName = System.IO.Path.GetFileName(filePath);

                // Rows become instructions in file order; a single null marks the whole file
                // invalid.
                var instructionLines = lines.Select(ReadCSVLine).ToList();

                if (instructionLines.Any(line => line == null))
                {
                    LogError(fileName, "wrong number of columns or wrong instruction type (O order, C cancellation, M Eqd order)");
                    return null;
                }

                // GFEQD account processing
                var combineLines = instructionLines.Where(x => x.InstructionType != 'M').ToList();
                // O and C rows stay in combineLines as they are; merged M instructions are
                // appended after them.
                var mLines = instructionLines.Where(x => x.InstructionType == 'M').ToList();
                // Checked on the raw M rows, before accounts are rewritten. Two rows naming the
                // same sub-account, symbol and side fail here, while rows for different
                // sub-accounts of one parent merge later.
                if (mLines.Count > 0 && !CheckRepeat(mLines) )
                {
                    WHelper.AppendEventLog(LogLevel.Error, string.Format("Instruction file ({0}) There are multiple instructions that account, subject and single direction are identical", fileName));
                    return null;
                }

                // If there are eqd orders, they need to be merged
                if (mLines.Count > 0 && !ProcessEqdGroupOrders(mLines, fileName, combineLines))
                {
                    return null;
                }

                // Example: rows from "A01.csv" all get ClientId "A01", replacing the empty value
                // set by ReadCSVLine.
                var customerId =  System.IO.Path.GetFileNameWithoutExtension(filePath);
                foreach (var line in combineLines)
                {
                    line.ClientId = customerId;
                }

                return combineLines;
            }
        }

        /// <summary>
        /// Works on eqdLines in place, rewriting each Acct to its parent contract ID before
        /// grouping, so rows for different sub-contracts of one parent form one group. It stops at
        /// the first invalid row or group and returns false. Groups merged before that point stay
        /// in combineLines, but the caller then returns null and discards them.
        /// </summary>
        private static bool ProcessEqdGroupOrders(List<ClientInstruction> eqdLines, string fileName, List<ClientInstruction> combineLines)
        {
            //Verify and use the parent contract ID to replace the subcontract ID
            foreach (var line in eqdLines)
            {
                if (!IsValidEqdAccountType(line.AcctType))
                {
                    LogError(fileName, "If the instruction type is M, then the contract type must be GFEQD or FEQD");
                    return false;
                }

                // A null or blank parent ID rejects the whole file.
                var parentId = OTCServiceUtils.GetParentContractID(line.Acct);
                if (string.IsNullOrWhiteSpace(parentId))
                {
                    LogError(fileName, $"Unable to find the parent contract ID corresponding to the sub contract ID:{line.Acct} in the combination contract information");
                    return false;
                }
                line.Acct = parentId;
            }
            var groups = eqdLines.GroupBy(p => p.Acct);
            foreach (var group in groups)
            {
                if (!ValidateAndProcessGroup(group, fileName, combineLines))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsValidEqdAccountType(string acctType)
        {
            return CATSBizBase.IsFixEQDAcct(acctType) || CATSBizBase.IsGFixEQDAcct(acctType);
        }

        /// <summary>
        /// A group must pass the field checks and then the parameter checks before one merged
        /// instruction is added for it.
        /// </summary>
        private static bool ValidateAndProcessGroup(IGrouping<string, ClientInstruction> group, string fileName, List<ClientInstruction> combineLines)
        {
            if (!ValidateGroupConsistency(group, fileName))
            {
                return false;
            }

            var paramData = ExtractAndValidateParameters(group, fileName);
            if (paramData == null)
            {
                return false;
            }

            MergeGroupInstructions(group, paramData, combineLines);
            return true;
        }

        private static bool ValidateGroupConsistency(IGrouping<string, ClientInstruction> group, string fileName)
        {
            // Every member is compared with the first; a group from GroupBy always has at least
            // one member.
            var items = group.ToList();
            var firstItem = items.First();

            if (items.Any(item => item.Symbol != firstItem.Symbol))
            {
                LogError(fileName, "Same account group with different symbols");
                return false;
            }

            // Prices are compared as parsed doubles with exact equality, so "10.5" and "10.50"
            // agree, while any other difference rejects the group.
            if (items.Any(item => item.Price != firstItem.Price))
            {
                LogError(fileName, "Different prices for the same account group");
                return false;
            }

            if (items.Any(item => item.Tradeside != firstItem.Tradeside))
            {
                LogError(fileName, "Different trading directions within the same account group");
                return false;
            }

            if (items.Any(item => item.OrderType != firstItem.OrderType))
            {
                LogError(fileName, "Different types of delegation for the same account group");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses each row's OrderParam with WHelper.StringToDic using "|" and "@". It collects the
        /// values under keys "847", "6204", "6205", "6206", "6209" and "6231", storing "" for an
        /// absent key so that every list has one entry per row. Returns null when a checked
        /// parameter differs within the group.
        /// </summary>
        private static GroupParamData ExtractAndValidateParameters(IGrouping<string, ClientInstruction> group, string fileName)
        {
            var paramData = new GroupParamData();

            foreach (var item in group)
            {
                var dic = WHelper.StringToDic(item.OrderParam, "|", "@");

                paramData.AlgoTypes.Add(dic.ContainsKey("847") ? dic["847"] : "");
                paramData.GlValues.Add(dic.ContainsKey("6204") ? dic["6204"] : "");
                paramData.BeginTimes.Add(dic.ContainsKey("6205") ? dic["6205"] : "");
                paramData.EndTimes.Add(dic.ContainsKey("6206") ? dic["6206"] : "");
                paramData.MinPartRates.Add(dic.ContainsKey("6209") ? dic["6209"] : "");
                paramData.QtyExposedList.Add(dic.ContainsKey("6231") ? dic["6231"] : "");
            }

            // Verify if the algorithm type is consistent
            var distinctAlgoTypes = paramData.AlgoTypes.Select(t => string.IsNullOrEmpty(t) || t == "DMA" ? "DMA" : t)
                                                        .Distinct()
                                                        .ToList();
            // For the "847" value, an absent or empty entry counts as "DMA". Rows with "" and
            // "DMA" therefore agree, while "DMA" and any other value conflict.
            if (distinctAlgoTypes.Count > 1)
            {
                LogError(fileName, "The algorithm types for the same account group are different");
                return null;
            }

            // Verify that the parameters are consistent based on the algorithm type
            if (!ValidateParameterConsistency(paramData.BeginTimes, "begin time", fileName) ||
                !ValidateParameterConsistency(paramData.EndTimes, "end time", fileName) ||
                !ValidateParameterConsistency(paramData.MinPartRates, "min partrate", fileName) ||
                !ValidateParameterConsistency(paramData.QtyExposedList, "qty exposed", fileName))
            {
                // The "6205", "6206", "6209" and "6231" values must match exactly, with ""
                // differing from any real value. The "6204" values are not compared because they
                // are summed in the merge.
                return null;
            }

            return paramData;
        }

        private static bool ValidateParameterConsistency(List<string> values, string paramName, string fileName)
        {
            // An empty list has no distinct values and passes.
            if (values.Distinct().Count() > 1)
            {
                LogError(fileName, $"The {paramName} are different");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds exactly one instruction per group to combineLines; the other rows of the group are
        /// dropped.
        /// </summary>
        private static void MergeGroupInstructions(IGrouping<string, ClientInstruction> group, GroupParamData paramData, List<ClientInstruction> combineLines)
        {
            var items = group.ToList();
            var firstItem = items.First();

            // Calculate the total quantity
            var totalQty = 0;
            // Example: M rows with quantities 100 and 250 under one parent give totalQty 350.
            foreach (var item in items)
            {
                // Sums int quantities with no overflow check. Lines with an unparsed quantity
                // were rejected earlier.
                totalQty += item.Qty;
            }
            firstItem.Qty = totalQty;

            // Processing the 6204 parameters

            bool hasValueGl = false;
            foreach (var item in paramData.GlValues)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    hasValueGl = true;
                    break;
                }
            }
            // When any row has a non-empty "6204" value, those values are summed. The sum,
            // formatted with two decimals, is written back into the first row whose parameters
            // contain that key. That row also carries the total quantity and is the one kept.
            // Example: "1.5" and "2" become "3.50".
            if (hasValueGl)
            {
                // Sum up all 6204 values
                double glTotal = 0;
                foreach (var item in paramData.GlValues)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        glTotal += Convert.ToDouble(item);
                    }
                }
                // take the first order
                foreach (var item in items)
                {
                    // A non-empty "6204" value came from a row that has the key, so one row is
                    // always added by this loop.
                    var dic = WHelper.StringToDic(item.OrderParam, "|", "@");
                    if (dic.ContainsKey("6204"))
                    {
                        dic["6204"] = glTotal.ToString("0.00");
                        item.OrderParam = WHelper.DicToString(dic, "|", "@");
                        item.Qty = totalQty;
                        // Change the parameters of the first element
                        combineLines.Add(item);
                        break;
                    }
                }
            }
            else
            {
                // With no "6204" value, the first row is kept; it already carries the total
                // quantity from above.
                combineLines.Add(firstItem);
            }
        }
        private static void LogError(string fileName, string message)
        {
            WHelper.AppendEventLog(LogLevel.Error, $"CSV Document scan {fileName} Wrong content: {message}");
        }

        /// <summary>
        /// Column layout: column 0 is the type. For O and M rows, columns 1–7 are account type,
        /// account, symbol, quantity, side, price and order type, with an optional column 8 for
        /// parameters. For C rows, columns 1–3 are account type, account and order number. Extra
        /// columns are ignored. Example: "C,X,123,9001" gives a cancel with OrderNo "9001", while
        /// "C,X,123" returns null.
        /// </summary>
        private static ClientInstruction ReadCSVLine(string[] tokens)
        {
            // A null or empty token array is rejected like any other bad row.
            if (tokens == null || tokens.Length == 0) return null;
            ClientInstruction line = new ClientInstruction();
            string instructionType = tokens[0].Trim(); // The first column is the instruction type O order, C cancellation, M Eqd order
            if (instructionType == "O" || instructionType == "C" || instructionType == "M")
            {
                line.InstructionType = instructionType[0];
                if (line.InstructionType == 'O' || line.InstructionType == 'M') // O order, M Eqd order
                {
                    // Simple valid validation
                    if (tokens.Length >= 8)
                    {
                        line.ClientId = string.Empty;
                        line.AcctType = tokens[1].Trim();
                        line.Acct = tokens[2].Trim();
                        line.Symbol = tokens[3].Trim();
                        // A quantity that cannot be parsed becomes -1 and a price becomes -1. An O
                        // line still counts as valid here; an M line without a quantity is
                        // refused, as its -1 would reduce the merged total.
                        line.Qty = tokens[4].Trim().ToInt(-1);
                        line.Tradeside = tokens[5].Trim();
                        line.Price = tokens[6].Trim().ToDouble(-1d);
                        if (line.Qty == -1 && line.InstructionType == 'M')
                        {
                            return null;
                        }
                        line.OrderType = tokens[7].Trim();
                        if (tokens.Length > 8)
                        {
                            line.OrderParam = tokens[8].Trim();
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (tokens.Length >= 4)
                    {
                        line.ClientId = string.Empty;
                        line.AcctType = tokens[1].Trim();
                        line.Acct = tokens[2].Trim();
                        line.OrderNo = tokens[3].Trim();
                    }
                    else
                    {
                        return null;
                    }
                }
                return line;
            }
            return null;
        }

        /// <summary>
        /// Check for repetition (test all files)
        /// Processing basis: The CATS system uses accounts, subjects and singles not allowed to be repeated.
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        public static bool CheckRepeat(IEnumerable<ClientInstruction> lines)
        {
            //Quick search scheme
            HashSet<string> hash = new HashSet<string>();
            // Builds one key per line. O and M lines use account type, account, symbol and side,
            // and every other line uses only the order number. The first key seen twice returns
            // false, and an empty input returns true. Example: two O lines with the same account,
            // symbol and side but different prices clash. An O line and an M line with identical
            // fields do not clash, because their prefixes differ.
            foreach (var line in lines)
            {
                var ok = string.Empty;
                if (line.InstructionType == 'O')
                {
                    ok = string.Format("O_{0}_{1}_{2}_{3}",
                        line.AcctType, line.Acct, line.Symbol, line.Tradeside);
                }
                else if (line.InstructionType == 'M')
                {
                    ok = string.Format("M_{0}_{1}_{2}_{3}",
                        line.AcctType, line.Acct, line.Symbol, line.Tradeside);
                }
                else
                {
                    ok = string.Format("C_{0}", line.OrderNo);
                }
                if (hash.Contains(ok)) return false;
                hash.Add(ok);                
            }
            return true;
        }

        /// <summary>
        /// Holds the raw parameter strings for one group, one entry per member in group order, so
        /// the six lists stay index-aligned.
        /// </summary>
        private class GroupParamData
        {
            public List<string> AlgoTypes { get; set; }
            public List<string> GlValues { get; set; }
            public List<string> BeginTimes { get; set; }
            public List<string> EndTimes { get; set; }
            public List<string> MinPartRates { get; set; }
            public List<string> QtyExposedList { get; set; }

            public GroupParamData()
            {
                AlgoTypes = new List<string>();
                GlValues = new List<string>();
                BeginTimes = new List<string>();
                EndTimes = new List<string>();
                MinPartRates = new List<string>();
                QtyExposedList = new List<string>();
            }
        }
    }
   
}
