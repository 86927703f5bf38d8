/*
 * Holds a closeable view of per-minute mock back-test rows and an export command that writes them
 * to CSV. The command takes the symbol and date from the first row to build the file name. It then
 * passes a lazily built sequence of CSV text chunks to
 * GYT0MockBackTestViewModel.ExportResultToCsv. The chunk generator writes a localized header and
 * then one line per row into a single StringBuilder. It yields a chunk whenever
 * ExportData.TryFlushBuff returns output, and after the loop it calls that method once more with
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0MockBackTestMinResultsViewer : CloseableViewModel
    {
        private ICommand _ExportCommand;

        public List<GYT0MockBackTestResultInfoDetail> MinResults { get; private set; }

        public GYT0MockBackTestMinResultsViewer(List<GYT0MockBackTestResultInfoDetail> minResults)
        {
            // ToList makes a new list, so later adds or removes on the caller's list do not change
            // these rows; a null argument throws here.
            MinResults = minResults.ToList(); 
        }

        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand ExportCommand => _ExportCommand ??= new RelayCommand((param) =>
        {
            // With no rows nothing is exported and no file name is built.
            if (MinResults.Count() > 0)
            {
                // Only the first row supplies the symbol and date for the file name.
                var symbol = MinResults[0].Symbol;
                var date = MinResults[0].Date;
                GYT0MockBackTestViewModel.ExportResultToCsv(GetTestResultInfoDetailCSVDataByMin(MinResults), $"{symbol}_{date}_{ResourcesHelper.GetResource("Res_DetailsOfDayBackTest")}");
            }
        });

        /// <summary>
        /// Iterator method: none of this runs until the caller enumerates the result.
        /// </summary>
        static IEnumerable<string> GetTestResultInfoDetailCSVDataByMin(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            if (items == null)
            {
                yield break;
            }

            // Header columns must stay in the same order as the row fields appended below.
            var sb = new StringBuilder();
            //初始标题栏 
            sb.Append(ResourcesHelper.GetResource("Res_Date")).Append(","); //date 
            sb.Append(ResourcesHelper.GetResource("Res_Time")).Append(","); //time
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");//contract code
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");//contract name 
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append("\n");
            foreach (var it in items)
            {
                sb.Append(Helpers.EscapeCsvStr($"{it.Date}")).Append(",");
                sb.Append(Helpers.EscapeCsvStr($"{it.Time}")).Append(",");
                sb.Append(Helpers.EscapeCsvStr($"{it.Symbol ?? ""}")).Append(",");
                sb.Append(Helpers.EscapeCsvStr($"{WCATSWPF.Helper.WHelper.GetCommodityName(it.Symbol) ?? ""}")).Append(",");
                sb.Append(Helpers.EscapeCsvStr($"{it.UserQty}")).Append(",");
                sb.Append(Helpers.EscapeCsvStr($"{it.Qty}")).Append(",");
                // The f2 format writes P&L with two decimals, for example 3.14159 becomes "3.14".
                sb.Append(Helpers.EscapeCsvStr($"{it.Pnl:f2}")).Append("\n");
                // Called after every row with false so that large exports can be emitted in
                // pieces.
                if (ExportData.TryFlushBuff(sb, out string output, false))
                {
                    yield return output;
                }
            }
            // Called with true after the last row so text still in the buffer is returned.
            if (ExportData.TryFlushBuff(sb, out string finalOutput, true))
            {
                yield return finalOutput;
            }
        }
      
    }
}
