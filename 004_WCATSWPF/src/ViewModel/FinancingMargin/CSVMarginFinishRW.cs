/*
 * Reads and writes CSV files of agreed-margin finish records, one record per row. ReadCSVFile
 * loads every tokenised line through CSVReader and maps each one with ReadCSVLine. If any line
 * fails, it logs an error and rejects the whole file. WriteToCSVFile writes a localized header and
 * then one row per record. GetCsvData streams those rows in chunks into a UTF-8 file that is
 * overwritten each time. Both directions use the same six-column order: account type, account,
 * symbol, allot number, agreed amount and repaid amount.
 */
using System.IO;
using System.Text;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin;

public class CSVMarginFinishRW
{
    public static IEnumerable<AgreeMarginWillFinishViewModel> ReadCSVFile(string filePath)
    {
        using CSVReader reader = new CSVReader(filePath);
        // ToList reads every line before the reader is disposed at the end of the method, so later
        // steps work on memory only.
        var lines = reader.Lines().ToList();
        if (lines is not null)
        {
            // A null entry in this list marks a line that ReadCSVLine could not turn into a
            // record.
            var finishVoList =
                lines.Select(tokens => ReadCSVLine(tokens)).ToList();

            // One bad line rejects the whole file, so the caller receives null rather than a
            // partial list.
            foreach (var finish in finishVoList)
            {
                if (finish is null)
                {
                    WHelper.AppendEventLog(LogLevel.Error,
                        $"Import File {Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field ");
                    return null;
                }
            }

            return finishVoList;
        }
        else
        {
            return null;
        }
    }

    private static AgreeMarginWillFinishViewModel? ReadCSVLine(string[] tokens)
    {
        // Rows with fewer than six columns are rejected, and any columns after the sixth are
        // ignored.
        if (tokens is null || tokens.Length < 6)
            return null;

        var finish = new AgreeMarginWillFinishViewModel();
        finish.AcctType = tokens[0].Trim();
        finish.Acct = tokens[1].Trim();

        // The symbol is padded and then given an exchange suffix; if either step throws, the raw
        // trimmed code is kept and the row is still accepted.
        try
        {
            var paddedCode = WHelper.PadSymbol(tokens[2].Trim());
            finish.Symbol = WHelper.AppendExchange(paddedCode, true);
        }
        catch (Exception e)
        {
            finish.Symbol = tokens[2].Trim();
        }

        finish.AllotNo = tokens[3].Trim();
        // The agreed amount is stored as text without any check; only the sixth column must parse
        // as a number.
        finish.AgreeAmount = tokens[4].Trim();
        // A repaid amount that is not numeric rejects the row, for example "12a" or an empty
        // field.
        if (!tokens[5].Trim().IsDouble())
        {
            return null;
        }
        finish.RepaidAmount = tokens[5].Trim().ToDouble();
        return finish;
    }

    public static void WriteToCSVFile(string filePath, IEnumerable<AgreeMarginWillFinishViewModel> finishs)
    {
        // Nothing is written if EnsureDirectory returns false; the second StreamWriter argument
        // makes each write replace the existing file.
        if (filePath.EnsureDirectory())
        {
            using (var sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                // GetCsvData is a lazy iterator, so its rows are built while this loop runs, and
                // each chunk is written as soon as it is yielded.
                foreach (var item in GetCsvData(finishs))
                {
                    sw.Write(item);
                }
            }
        }
    }

    private static IEnumerable<string> GetCsvData(IEnumerable<AgreeMarginWillFinishViewModel> finishs)
    {
        // The header text comes from resources, so it follows the current UI language; rows end
        // with "\n" only.
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourcesHelper.GetResource("Res_AccountType_ZhangHaoLeiXing")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractQuantity")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_QuanitiyOfSharesToBeReturned")).Append("\n");

        // A null or empty collection produces a file that holds only the header row.
        if (finishs is not null && finishs.Count() > 0)
        {
            foreach (AgreeMarginWillFinishViewModel vo in finishs)
            {
                sb.Append(vo.AcctType).Append(",");
                sb.Append(vo.Acct).Append(",");
                sb.Append(vo.Symbol).Append(",");
                sb.Append(vo.AllotNo).Append(",");
                sb.Append(vo.AgreeAmount).Append(",");
                sb.Append(vo.RepaidAmount.ToString()).Append("\n");
                // After each row, TryFlushBuff is called with false and may hand back buffered
                // text to yield; the final call with true hands back whatever remains.
                if (sb.TryFlushBuff(out string r, false))
                {
                    yield return r;
                }
            }
        }

        if (sb.TryFlushBuff(out string r1, true))
        {
            yield return r1;
        }
    }
}
