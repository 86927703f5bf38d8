/*
 * Imports and exports margin apply requests as comma-separated text. ReadCSVFile pulls every
 * parsed line from CSVReader and drops blank lines. It turns each remaining row into a request
 * through ReadCSVLine, and if any row fails it logs an error and returns null for the whole file.
 * WriteToCSVFile writes a localized header and one row per request, streaming the text chunks that
 * GetCsvData yields into a UTF-8 file that replaces any existing one. Reader and writer use the
 * same column order: symbol, type, term, quantity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CSVMarginApplyRequestRW
    {
        /// <summary>
        /// Read CSV File
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Null if error happened in reading file</returns>
        public static IEnumerable<AgreeMarginApplyRequest> ReadCSVFile(string filePath)
        {
            using (var reader = new CSVReader(filePath, ',', '"', true))
            {
                // A line is dropped only when it parses to a single field that is empty or
                // whitespace; a line like ",,," has several fields, survives this filter and is
                // left to ReadCSVLine to judge.
                var allLines = reader.Lines()
                    .Where(x => { return x != null && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())); })
                    .ToList();

                if (allLines != null)
                {
                    // All rows are converted before any is checked, so one bad row anywhere gives
                    // null for the whole file instead of a partial list; for example, three rows
                    // where the second has only three columns return null.
                    var requests = allLines.Select((tokens) => { return ReadCSVLine(tokens); }).ToList();
                    foreach (var reqst in requests)
                    {
                        if (reqst == null)
                        {
                            WHelper.AppendEventLog(Const.LogLevel.Error, $"Import File {Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field ");
                            return null;
                        }
                    }

                    return requests;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Collect an AgreeMarginApplyRequest object from CSV File line
        /// </summary>
        /// <param name="tokens"></param>
        /// <param name="creditType">合约类型 0：融资  1：融券</param>
        /// <returns></returns>
        private static AgreeMarginApplyRequest ReadCSVLine(string[] tokens, string creditType = "1")
        {
            // Columns past the fourth are ignored. ReadCSVFile never passes creditType, so every
            // imported row uses the default "1" and becomes an AgreeMarginApplyRQRequest.
            if (tokens == null || tokens.Length < 4)
            {
                return null;
            }

            AgreeMarginApplyRequest reqst = null;
            if (creditType == "1")
            {
                reqst = new AgreeMarginApplyRQRequest();
            }
            else
            {
                reqst = new AgreeMarginApplyRZRequest();
            }
            //证券代码,创券类型,合约期限,约定数量
            //标的证券代码
            reqst.Symbol = tokens[0].Trim();

            //创券类型 0: 专项 1:普通
            reqst.TType = tokens[1].Trim();

            //合约期限
            if (!tokens[2].Trim().IsInt())
            {
                return null;
            }
            // The term must read as an integer but is kept as its trimmed text, so " 14 " is
            // stored as "14".
            reqst.CompactTerm = tokens[2].Trim();

            //约定数量
            if (!tokens[3].Trim().IsDouble())
            {
                return null;
            }
            // The quantity is stored as a double, so "1000" becomes 1000.0; a field failing
            // IsDouble voids the whole row.
            reqst.EntrustAmount = tokens[3].Trim().ToDouble();

            return reqst;
        }

        public static void WriteToCSVFile(string filePath, IEnumerable<AgreeMarginApplyRequest> requests)
        {
            // If EnsureDirectory reports failure, nothing is written and no error reaches the
            // caller.
            if (WHelper.EnsureDirectory(filePath))
            {
                // Passing append false truncates any existing file, and Encoding.UTF8 makes
                // StreamWriter write a byte-order mark first.
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    foreach (var data in GetCsvData(requests))
                    {
                        sw.Write(data);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the header from resource strings and appends each request as a row ending in
        /// "\n". After each row TryFlushBuff may hand back accumulated text to yield. One more call
        /// with its flag set follows the loop, so text still held after the last row is also
        /// yielded.
        /// </summary>
        private static IEnumerable<string> GetCsvData(IEnumerable<AgreeMarginApplyRequest> requests)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractMode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractPeriod")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AgreedQuantity")).Append("\n");

            // With a null or empty sequence, only the header is produced.
            if (requests != null && requests.Count() > 0)
            {
                foreach (var a in requests)
                {
                    // Fields are written unquoted, and EntrustAmount is formatted with
                    // double.ToString() under the current culture.
                    sb.Append(a.Symbol).Append(",");
                    sb.Append(a.TType).Append(",");
                    sb.Append(a.CompactTerm).Append(",");
                    sb.Append(a.EntrustAmount.ToString()).Append("\n");
                    string data;
                    if (sb.TryFlushBuff(out data))
                    {
                        yield return data;
                    }
                }
            }


            string data2;
            if (sb.TryFlushBuff(out data2, true))
            {
                yield return data2;
            }
        }
    }

}
