/*
 * Reads a backtest result CSV and hands its columns out as typed per-row lists. Parse must run
 * first. It treats the first non-blank line as the header, maps each column name to its index, and
 * keeps the remaining rows. Each getter then looks up one or more columns by their ResultFieldKeys
 * names and converts every row, returning one entry per data row. It returns null when Parse has
 * not succeeded, a column is absent, or any row fails to convert. Position and order cells contain
 * brace-delimited groups that are parsed into objects, and some of them trigger a commodity
 * multiplier lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSCS.Utils.CSVFile;
using MessageBoxUtils;
using System.Windows;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using System.Text.RegularExpressions;

using DataGridCell = System.Windows.Controls.DataGridCell;

using System.Collections;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class CSVResultParser : IResultParser
    {
        #region Property
        private string Frequency { get; set; }
        private string CSVFileName { get; set; }
        #endregion

        #region Construction
        /// <summary>
        /// Only stores the arguments; the file is not opened until Parse. The frequency is passed
        /// unchanged to every OrderData built in GetOrders.
        /// </summary>
        public CSVResultParser(string resultCSVFileName, string frequency)
        {
            CSVFileName = resultCSVFileName;
            Frequency = frequency;
        }
        #endregion

        #region Attribute
        /// <summary>
        /// Maps a header text to its zero-based column index. Stays null until a Parse call reaches
        /// the header line.
        /// </summary>
        public IDictionary<string, int> FieldNameMap { get; private set; }
        /// <summary>
        /// Holds the data rows in file order, with the header removed, each as its array of fields.
        /// </summary>
        private IList<string[]> ResultLines { get; set; }
        #endregion

        #region Parse
        public bool Parse()
        {
            if (string.IsNullOrEmpty(CSVFileName)) 
            { 
                return false; 
            }

            // Any exception thrown while opening or reading the file is shown in an error message
            // box. The box uses resource text plus the exception message, and Parse then returns
            // false.
            try
            {
                using (CSVReader reader = new CSVReader(CSVFileName, ',', '"', false))
                {
                    // Blank lines (the reader gives one empty field for them) are dropped, so a
                    // blank line neither becomes the header nor fails every column as a short row.
                    List<string[]> lines = reader.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();

                    if (lines == null || lines.Count == 0)
                    { 
                        return false; 
                    }

                    // The header must be the first non-blank line. Everything after it is treated
                    // as data, so GetTimes and the other getters all index the same rows.
                    FieldNameMap = ParseTitle(lines[0]);

                    lines.RemoveAt(0);
                    ResultLines = lines;

                    return true;
                }
            }
            catch (System.Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToReadTheResultFilePleaseTryAgainLater", WordsType.Sentence) + "\n({0})", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
            }

            return false;
        }

        /// <summary>
        /// Each field text becomes a key for its position. With a repeated name the later index
        /// wins: a header "time,return,time" maps time to 2.
        /// </summary>
        private IDictionary<string, int> ParseTitle(string[] titleLine)
        {
            if (titleLine == null)
            {
                return null;
            }

            IDictionary<string, int> fieldNames = new Dictionary<string, int>();

            int index = 0;
            foreach (string field in titleLine)
            {
                fieldNames[field] = index++;
            }

            return fieldNames;
        }

        /// <summary>
        /// Produces one converted value per data row from a single column. If the selector or
        /// indexing throws for any row, for example on a row with fewer fields than the column
        /// index, the exception is swallowed and the whole result is null.
        /// </summary>
        private IList<T> SelectFiledValues<T>(string fieldName, Func<string, T> selector)
        {
            if (FieldNameMap == null || ResultLines == null || selector == null)
            {
                return null;
            }

            int index = FieldNameMap.ContainsKey(fieldName) ? FieldNameMap[fieldName] : -1;
            if (index > -1)
            {
                try
                {
                    // ToList runs the lazy Select inside the try, so conversion errors are caught
                    // here rather than when the caller enumerates.
                    return ResultLines.Select(x => selector(x[index])).ToList();
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Each name in fieldNames must exist in the header, otherwise the result is null. The
        /// selector receives the cells in the same order as fieldNames, so for { Time, Position }
        /// x[0] is the time text and x[1] the position text. An empty fieldNames array also yields
        /// null.
        /// </summary>
        private IList<T> SelectFiledsValues<T>(string[] fieldNames, Func<string[], T> selector)
        {
            if (FieldNameMap == null || fieldNames == null || ResultLines == null || selector == null)
            {
                return null;
            }

            List<int> indexs = new List<int>();
            foreach (string fieldName in fieldNames)
            {
                int index = FieldNameMap.ContainsKey(fieldName) ? FieldNameMap[fieldName] : -1;
                if (index == -1)
                {
                    return null;
                }

                indexs.Add(index);
            }

            if (indexs.Count > 0)
            {
                try
                {
                    return ResultLines.Select(x => selector(indexs.Select(index => x[index]).ToArray())).ToList();
                }
                catch (Exception)
                {
                }
            }

            return null;
        }
        #endregion

        #region Result
        public IList<double> GetAlgoPeriodReturns()
        {
            // A cell that fails IsDouble becomes NaN instead of removing the row, so the list
            // stays aligned index for index with GetTimes.
            return SelectFiledValues(ResultFieldKeys.Algo_Period_Return, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetBenchmarkPeriodReturns()
        {
            return SelectFiledValues(ResultFieldKeys.Benchmark_Period_Return, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetExcessReturns()
        {
            return SelectFiledValues(ResultFieldKeys.ExcessReturn, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetAlphas()
        {
            return SelectFiledValues(ResultFieldKeys.Alpha, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetBetas()
        {
            return SelectFiledValues(ResultFieldKeys.Beta, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetSharpes()
        {
            return SelectFiledValues(ResultFieldKeys.Sharpe, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetVolatilitys()
        {
            return SelectFiledValues(ResultFieldKeys.Volatility, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetInformations()
        {
            return SelectFiledValues(ResultFieldKeys.Information, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetDrawdowns()
        {
            return SelectFiledValues(ResultFieldKeys.Drawdown, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public async Task<IList<IList<PositionData>>> GetPositions()
        {
            // Filled as a side effect while rows are converted below. It holds positions whose
            // symbol the market data manager does not know; they are revisited after all rows are
            // parsed.
            List<PositionData> outDatedSymbols = new List<PositionData>();
            IList<IList<PositionData>> poss = SelectFiledsValues(new string[] { ResultFieldKeys.Time, ResultFieldKeys.Position },
                x =>
                {
                    DateTime date = x[0].ParseDateTime();
                    // Each "{...}" group without nested braces is one position. An empty "{}" does
                    // not match.
                    Regex pattern = new Regex(@"\{[^\}]+\}");
                    MatchCollection matches = pattern.Matches(x[1]);

                    IList<PositionData> positions = new List<PositionData>();
                    if (matches != null)
                    {
                        foreach (Match match in matches)
                        {
                            // The braces are stripped before parsing, so "{abc}" is passed on as
                            // "abc".
                            PositionData postion = new PositionData(match.Value.Substring(1, match.Value.Length - 2), date);
                            positions.Add(postion);
                            
                            if (!string.IsNullOrEmpty(postion.SymbolFull) 
                                && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(postion.SymbolFull) == null)
                            {
                                outDatedSymbols.Add(postion);
                            }
                        }
                    }

                    // A row with no position groups still gets one placeholder entry with an empty
                    // text. That keeps one list per time row.
                    if (positions.Count == 0)
                    { 
                        PositionData postion = new PositionData(string.Empty, date);
                        positions.Add(postion);
                    }

                    return positions;
                });

            // Runs only after every row has been selected. Multipliers are awaited one symbol at a
            // time, and each unknown position then recalculates its equity and Pnl with that
            // multiplier.
            if (outDatedSymbols.Count > 0)
            {
                foreach (PositionData pos in outDatedSymbols)
                {
                    double multiplier = await GetCommodityMultiplier(pos.SymbolFull);
                    pos.CalcDynamicEquityAndPnl(multiplier);
                }
            }

            return poss;
        }

        public IList<DateTime> GetTimes()
        {
            return SelectFiledValues(ResultFieldKeys.Time, x => x.ParseDateTime());
        }

        public IList<FundData> GetFunds()
        {
            // Any non-numeric cash, Pnl or portfolio value cell makes double.Parse throw, which
            // turns the whole result into null.
            IList<FundData> funds = SelectFiledsValues(new string[] { ResultFieldKeys.Time, ResultFieldKeys.EndingCash, ResultFieldKeys.Pnl, ResultFieldKeys.PortfolioValue },
                x => new FundData { Date = x[0].ParseDateTime(), EndingCash = double.Parse(x[1]), Pnl = double.Parse(x[2]), DynamicEquity = double.Parse(x[3])});

            // The per-row Pnl is turned into a running total in place. Per-row values 10, -5 and
            // 20 become 10, 5 and 25.
            if (funds != null && funds.Count > 1)
            {
                for (int i = 1; i < funds.Count; i++)
                {
                    funds[i].Pnl += funds[i - 1].Pnl;
                }
            }

            return funds;
        }

        public IList<double> GetReturns()
        {
            return SelectFiledValues(ResultFieldKeys.Return, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetBenchmarkReturns()
        {
            return SelectFiledValues(ResultFieldKeys.BenchmarkReturn, x => x.IsDouble() ? double.Parse(x) : double.NaN);
        }

        public IList<double> GetTreasuryPeriodReturns()
        {
            // Unlike the other numeric columns, this value is divided by 100: a cell "3.5" becomes
            // 0.035.
            return SelectFiledValues(ResultFieldKeys.Treasury_Period_Return, x => x.IsDouble() ? (double.Parse(x) / 100.0) : double.NaN);
        }

        /// <summary>
        /// Returns only the orders per row. The row's transactions are parsed solely so that
        /// FixOrderFilledPrice can copy fill prices onto matching orders.
        /// </summary>
        public IList<IList<OrderData>> GetOrders()
        {
            return SelectFiledsValues(new string[] { ResultFieldKeys.Time, ResultFieldKeys.Orders, ResultFieldKeys.Transactions },
                x =>
                {
                    DateTime date = x[0].ParseDateTime();
                    Regex orderPattern = new Regex(@"\{[^\}]+\}");
                    MatchCollection orderMatches = orderPattern.Matches(x[1]);

                    IList<OrderData> orders = new List<OrderData>();
                    if (orderMatches != null)
                    {
                        foreach (Match match in orderMatches)
                        {
                            orders.Add(new OrderData(match.Value.Substring(1, match.Value.Length - 2), date, Frequency));
                        }
                    }

                    Regex transPattern = new Regex(@"\{[^\}]+\}");
                    MatchCollection transMatches = transPattern.Matches(x[2]);

                    IList<TransactionData> transactions = new List<TransactionData>();
                    if (transMatches != null)
                    {
                        foreach (Match match in transMatches)
                        {
                            transactions.Add(new TransactionData(match.Value.Substring(1, match.Value.Length - 2), date));
                        }
                    }

                    // FixOrderFilledPrice is not awaited. Work after its first await that does not
                    // complete at once, such as a remote multiplier query, can finish after this
                    // row's list has been returned.
                    FixOrderFilledPrice(orders, transactions);
                    
                    return orders;
                });
        }

        /// <summary>
        /// Returns the default when the symbol is empty or the local market data manager already
        /// knows the commodity. Otherwise it asks CATSAwaitAdapter for a multiplier, passing the
        /// default along.
        /// </summary>
        private async Task<double> GetCommodityMultiplier(string symbol, double defaultMultiplier = 1.0)
        {
            if (string.IsNullOrEmpty(symbol) || CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) != null)
            {
                return defaultMultiplier;
            }
            if (!string.IsNullOrEmpty(symbol))
            {
                return await CATSAdapter.CATSAwaitAdapter.QueryCommodityMultiplierFromFDData(symbol, defaultMultiplier);
            }
            return defaultMultiplier;
        }

        private async void FixOrderFilledPrice(IList<OrderData> orders, IList<TransactionData> transactions)
        {
            if (orders != null && transactions != null)
            {
                foreach (OrderData o in orders)
                {
                    // Only orders whose status text is exactly "Res_Deal" get a fill price.
                    if (o.Status == "Res_Deal")
                    {
                        foreach (TransactionData t in transactions)
                        {
                            // An order matches a transaction when the date and the order ID are
                            // both equal. If several transactions match, the last one's price
                            // remains.
                            if (t.Date == o.Date && t.OrderID == o.OrderID)
                            {
                                o.FilledPrice = t.FilledPrice;

                                if (o.FilledPrice.IsDouble())
                                {
                                    // The value is price times filled amount times multiplier,
                                    // formatted to four decimals. A price of 3500, an amount of 2
                                    // and a multiplier of 10 give "70000.0000".
                                    o.FilledMoneyAmount = (double.Parse(o.FilledPrice) * o.FilledAmount
                                                            * await GetCommodityMultiplier(o.SymbolFull)).ToString("0.0000");
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
