/*
 * Turns one back-test result file into the data and drawings of the result page. SetResult creates
 * a CSVResultParser, parses the file and writes into the shared ResultParameter in a fixed order:
 * Times first, then the period and daily returns with the axis reference values, then the risk
 * series, funds and positions, and orders. The rolling summaries and the return chart come last. A
 * new result animates its curves with a DispatcherTimer, while a ChartSize change redraws them at
 * once. The mouse commands turn the pointer position into CursorIndex and a CursorData snapshot,
 * and place the tooltip chart beside the pointer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class ResultViewModel : BaseViewModel
    {
        #region Interface
        #region MouseEvent
        /// <summary>
        /// (-1, -1) marks the pointer as outside the chart: any negative coordinate makes the
        /// setter clear the cursor.
        /// </summary>
        private Point _MousePointInReturnChart = new Point(-1, -1);
        private ICommand _MouseMoveCommand;
        /// <summary>
        /// Created lazily on first access. The command parameter must be the chart element, because
        /// the position is measured relative to it; a parameter that is not a FrameworkElement is
        /// ignored.
        /// </summary>
        public ICommand MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    _MouseMoveCommand = new RelayCommand((param) =>
                    {
                        var element = param as FrameworkElement;
                        if (element == null)
                        {
                            return;
                        }
                        // Assigning the property drives the whole cursor update. An unchanged
                        // point fails the setter's equality test and does nothing.
                        this.MousePointInReturnChart = Mouse.GetPosition(element);
                    },
                    (param) => { return true; });
                }
                return _MouseMoveCommand;
            }
        }

        private ICommand _MouseLeaveCommand;
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (_MouseLeaveCommand == null)
                {
                    _MouseLeaveCommand = new RelayCommand((param) =>
                    {
                        // Resetting to the sentinel sets CursorIndex to -1 and CursorData to null,
                        // and still runs the cursor redraw calls in the setter.
                        this.MousePointInReturnChart = new Point(-1, -1);
                    },
                    (param) => { return true; });
                }
                return _MouseLeaveCommand;
            }
        }

        public Point MousePointInReturnChart
        {
            get
            {
                return _MousePointInReturnChart;
            }
            set
            {
                if (_MousePointInReturnChart != value)
                {
                    _MousePointInReturnChart = value;
                    OnPropertyChanged("MousePointInReturnChart");
                    // A negative X or Y means no cursor. Otherwise X is mapped onto a Returns
                    // index across ReturnChart.ChartSize.Width.
                    if (_MousePointInReturnChart.X < 0 || _MousePointInReturnChart.Y < 0)
                    {
                        this.Parameter.CursorIndex = -1;
                    }
                    else
                    {
                        this.Parameter.CursorIndex = this.GetIndexByXInResultChart(_MousePointInReturnChart.X, this.ReturnChart.ChartSize.Width);
                    }
                    // The index is checked only against Returns, but BenchmarkReturns and Times
                    // are read at the same index. All three lists must therefore be at least as
                    // long as Returns while a cursor is shown.
                    if (Parameter.CursorIndex > -1 && Parameter.Returns != null && Parameter.CursorIndex < Parameter.Returns.Count)
                    {
                        CursorData = new ResultCursorData() 
                        { 
                            Return = Parameter.Returns[Parameter.CursorIndex], 
                            BenchmarkReturn = Parameter.BenchmarkReturns[Parameter.CursorIndex], 
                            Time = Parameter.Times[Parameter.CursorIndex] 
                        };
                    }
                    else
                    {
                        CursorData = null;
                    }
                    // CursorData is set before these calls because UpdateCursorChartLocation does
                    // nothing when it is null, which leaves the tooltip where it last was.
                    this.ReturnChart.UpdateCursorLines();
                    this.ReturnChart.UpdateCursorReturnPoint();
                    UpdateCursorChartLocation();
                }
            }
        }

        #endregion

        #region Chart
        /// <summary>
        /// Built once in the constructor with the shared Parameter. The ChartSize handler is
        /// subscribed there, so a chart assigned through this setter later has no such handler.
        /// </summary>
        private ReturnChart _ReturnChart;
        public ReturnChart ReturnChart
        {
            get
            {
                return _ReturnChart;
            }
            set
            {
                if (_ReturnChart != value)
                {
                    _ReturnChart = value;
                    OnPropertyChanged("ReturnChart");
                }
            }
        }

        private TimeSequenceChart _TimeSequenceChart;
        public TimeSequenceChart TimeSequenceChart
        {
            get
            {
                return _TimeSequenceChart;
            }
            set
            {
                if (_TimeSequenceChart != value)
                {
                    _TimeSequenceChart = value;
                    OnPropertyChanged("TimeSequenceChart");
                }
            }
        }

        /// <summary>
        /// Drawing of the axis labels for ReferenceReturnList; UpdateReturnChart rebuilds it on
        /// every redraw.
        /// </summary>
        private Drawing _ReturnReferenceList;
        public Drawing ReturnReferenceList
        {
            get
            {
                return _ReturnReferenceList;
            }
            set
            {
                if (_ReturnReferenceList != value)
                {
                    _ReturnReferenceList = value;
                    OnPropertyChanged("ReturnReferenceList");
                }
            }
        }

        /// <summary>
        /// Null whenever CursorIndex falls outside Returns, which also stops the tooltip from being
        /// moved.
        /// </summary>
        private ResultCursorData _CursorData;
        public ResultCursorData CursorData
        {
            get
            {
                return _CursorData;
            }
            set
            {
                if (_CursorData != value)
                {
                    _CursorData = value;
                    OnPropertyChanged("CursorData");
                }
            }
        }

        /// <summary>
        /// Actual size of the tooltip element, reported by CursorChartSizechangedCommand.
        /// UpdateCursorChartLocation needs it to keep the tooltip beside the pointer and inside the
        /// chart.
        /// </summary>
        private Size _CursorChartSize;
        public Size CursorChartSize
        {
            get
            {
                return _CursorChartSize;
            }
            set
            {
                if (_CursorChartSize != value)
                {
                    _CursorChartSize = value;
                    OnPropertyChanged("CursorChartSize");
                }
            }
        }

        /// <summary>
        /// Top-left point of the tooltip, in the same coordinates as MousePointInReturnChart.
        /// </summary>
        private Point _CursorChartLocation;
        public Point CursorChartLocation
        {
            get
            {
                return _CursorChartLocation;
            }
            set
            {
                if (_CursorChartLocation != value)
                {
                    _CursorChartLocation = value;
                    OnPropertyChanged("CursorChartLocation");
                }
            }
        }

        private ICommand _CursorChartSizechangedCommand;
        public ICommand CursorChartSizechangedCommand
        {
            get
            {
                if (_CursorChartSizechangedCommand == null)
                {
                    _CursorChartSizechangedCommand = new RelayCommand((param) =>
                    {
                        var element = param as FrameworkElement;
                        if (element == null)
                        {
                            return;
                        }
                        // The tooltip is moved at once because its placement depends on its size:
                        // a wider tooltip may no longer fit to the left of the pointer.
                        this.CursorChartSize = new Size(element.ActualWidth, element.ActualHeight);
                        this.UpdateCursorChartLocation();
                    },
                    (param) => { return true; });
                }
                return _CursorChartSizechangedCommand;
            }
        }

        #endregion
        #endregion

        #region Interface
        /// <summary>
        /// The order of steps is required. UpdateParamerterReturns reads Times.Count to annualize,
        /// UpdateParameterOtherValues computes informations from the daily lists set by
        /// UpdateParamerterReturns, and the summaries read Returns, the daily lists, Times and
        /// Funds set above them.
        /// </summary>
        public void SetResult(string resultFileName, string frequency)
        {
            // Captured on entry. The summaries and the chart update run directly while the current
            // dispatcher is still this one, and otherwise through a blocking Invoke on it.
            Dispatcher ownerThreadDispatcher = Dispatcher.CurrentDispatcher;
            // Each call replaces the parser, and UpdateSummaryReturns later reads its treasury
            // returns, so Parser always belongs to the last loaded result.
            this.Parser = new CSVResultParser(resultFileName, frequency);
            this.Parser.Parse();

            Parameter.Times = this.Parser.GetTimes();
            UpdateParamerterReturns();
            UpdateParameterOtherValues();
            UpdateParameterFundsAndPositions();
            UpdateParameterOrders();

            if (ownerThreadDispatcher == Dispatcher.CurrentDispatcher)
            {
                UpdateSummaryReturns();
                UpdateSummaryAlphaBetas();
                UpdateSummaryVolatilitys();
                UpdateSummarySharpes();
                UpdateSummaryInformations();
                UpdateSummaryDrawdowns();

                // true clears both curves and starts the point animation for the freshly loaded
                // series.
                UpdateReturnChart(true);
            }
            else
            {
                ownerThreadDispatcher.Invoke(() =>
                {
                    UpdateSummaryReturns();
                    UpdateSummaryAlphaBetas();
                    UpdateSummaryVolatilitys();
                    UpdateSummarySharpes();
                    UpdateSummaryInformations();
                    UpdateSummaryDrawdowns();

                    UpdateReturnChart(true);
                });
            }
        }
        #endregion


        #region Property
        /// <summary>
        /// Created in the constructor and handed to both charts. Assigning another instance here
        /// leaves the charts bound to the old one.
        /// </summary>
        public ResultParameter Parameter { get; set; }
        private CSVResultParser Parser { get; set; }

        #region ResultCategory
        /// <summary>
        /// Category keys used both for the page's category list and as dictionary keys in
        /// ResultCategoryDateTemplateSelector. A key missing from that dictionary gets no template.
        /// </summary>
        public static string _Result_Summary
        {
            get
            {
                return "Res_StrategyOverview";
            }
        }
        public static string _Result_Order
        {
            get
            {
                return "Res_WarehouseTransferRecord";
            }
        }
        public static string _Result_Position
        {
            get
            {
                return "Res_PositionRecord";
            }
        }
        public static string _Result_Return
        {
            get
            {
                return "Res_EarningRate";
            }
        }

        public static string _Result_Alpha
        {
            get
            {
                return "Res_Alpha";
            }
        }

        public static string _Result_Beta
        {
            get
            {
                return "Res_Beta";
            }
        }

        public static string _Result_Sharp
        {
            get
            {
                return "Res_SharpeRatio";
            }
        }

        public static string _Result_Volatility
        {
            get
            {
                return "Res_YieldVolatility";
            }
        }

        public static string _Result_InformationRatio
        {
            get
            {
                return "Res_InformationRatio";
            }
        }

        public static string _Result_MaxDrawDown
        {
            get
            {
                return "Res_MaximumWithdrawal";
            }
        }

        /// <summary>
        /// Display order of the categories, filled from the static keys when the instance is
        /// created.
        /// </summary>
        private IList<string> _ResultCategoryTextList = new List<string>()
        { 
            _Result_Summary, 
            _Result_Order, 
            _Result_Position, 
            _Result_Return, 
            _Result_Alpha, 
            _Result_Beta, 
            _Result_Sharp, 
            _Result_Volatility, 
            _Result_InformationRatio, 
            _Result_MaxDrawDown 
        };
        public IList<string> ResultCategoryTextList
        {
            get
            {
                return _ResultCategoryTextList;
            }
        }

        /// <summary>
        /// The page opens on the summary category.
        /// </summary>
        private string _CurrentResultCategoryText = _Result_Summary;
        public string CurrentResultCategoryText
        {
            get
            {
                return _CurrentResultCategoryText;
            }
            set
            {
                if (_CurrentResultCategoryText != value)
                {
                    _CurrentResultCategoryText = value;
                    OnPropertyChanged("CurrentResultCategoryText");
                }
            }
        }
        #endregion
        #endregion

        #region Constructor
        #region pulic message
        /// <summary>
        /// The order matters here. Parameter must exist before the charts take it, and ReturnChart
        /// must exist before SetResult, which redraws it. The call with empty arguments runs
        /// Parameter and both charts through the same steps as a real load.
        /// </summary>
        public ResultViewModel()
        {
            Parameter = new ResultParameter();
            this.ReturnChart = new ReturnChart(Parameter);
            this.ReturnChart.PropertyChanged += ReturnChart_PropertyChanged;
            this.TimeSequenceChart = new TimeSequenceChart(Parameter);

            SetResult(string.Empty, string.Empty);
        }
        #endregion

        #region private message
        /// <summary>
        /// Size changes redraw without animation. During a running animation this draws the whole
        /// series at once, and the remaining ticks find no points left to add and only count down.
        /// </summary>
        private void ReturnChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChartSize")
            {
                this.UpdateReturnChart(false);
            }
        }

        /// <summary>
        /// Returns and BenchmarkReturns come straight from the parser. ExcessReturns is their
        /// element-wise difference, so 0.08 and 0.05 give 0.03, and it is null when either list is
        /// missing or their lengths differ.
        /// </summary>
        private void UpdateParamerterReturns()
        {
            Parameter.Returns = this.Parser.GetAlgoPeriodReturns();
            Parameter.BenchmarkReturns = this.Parser.GetBenchmarkPeriodReturns();
            if (Parameter.Returns != null && Parameter.BenchmarkReturns != null && Parameter.Returns.Count == Parameter.BenchmarkReturns.Count)
            {
                Parameter.ExcessReturns = Parameter.Returns.Zip(Parameter.BenchmarkReturns, (first, second) => { return first - second; }).ToList();
            }
            else
            {
                Parameter.ExcessReturns = null;
            }

            // The last element is the headline return of the whole run. A null or empty list gives
            // NaN, which AnnualizedReturn passes on as NaN.
            Parameter.Return = Parameter.Returns != null && Parameter.Returns.Count > 0 ? Parameter.Returns[Parameter.Returns.Count - 1] : double.NaN;
            Parameter.BenchmarkReturn = Parameter.BenchmarkReturns != null && Parameter.BenchmarkReturns.Count > 0 ? Parameter.BenchmarkReturns[Parameter.BenchmarkReturns.Count - 1] : double.NaN;
            // The number of time stamps serves as the day count, so Times must already be set, as
            // SetResult does first.
            int days = Parameter.Times != null ? Parameter.Times.Count : 0;
            Parameter.AnnualizedReturn = AnnualizedReturn(Parameter.Return, days);
            Parameter.AnnualizedBenchmarkReturn = AnnualizedReturn(Parameter.BenchmarkReturn, days);

            double maxReturn1 = Parameter.Returns != null && Parameter.Returns.Count > 0 ? (double.IsNaN(Parameter.Returns.Max()) ? 0.0 : Parameter.Returns.Max()) : 0.0;
            double minReturn1 = Parameter.Returns != null && Parameter.Returns.Count > 0 ? (double.IsNaN(Parameter.Returns.Min()) ? 0.0 : Parameter.Returns.Min()): 0.0;
            double maxReturn2 = Parameter.BenchmarkReturns != null && Parameter.BenchmarkReturns.Count > 0 ? (double.IsNaN(Parameter.BenchmarkReturns.Max()) ? 0.0 : Parameter.BenchmarkReturns.Max()) : 0.0;
            double minReturn2 = Parameter.BenchmarkReturns != null && Parameter.BenchmarkReturns.Count > 0 ? (double.IsNaN(Parameter.BenchmarkReturns.Min()) ? 0.0 : Parameter.BenchmarkReturns.Min()) : 0.0;
            // Five gaps give six tick values listed from the top down. Index 0 is the largest
            // value and becomes MinReferenceReturnValue, and the last index is the smallest and
            // becomes MaxReferenceReturnValue. This is the pair later passed to CalculatePoints as
            // its min and max arguments.
            Parameter.ReferenceReturnList = GetReferenceValueSerial((decimal)Math.Min(minReturn1, minReturn2), (decimal)Math.Max(maxReturn1, maxReturn2), 5);
            Parameter.MinReferenceReturnValue = Parameter.ReferenceReturnList[0];
            Parameter.MaxReferenceReturnValue = Parameter.ReferenceReturnList[Parameter.ReferenceReturnList.Count-1];

            // The daily series are kept apart from the period series. Their difference follows the
            // same equal-length rule as ExcessReturns, and the summaries and information ratios
            // read them.
            Parameter.DailyReturns = Parser.GetReturns();
            Parameter.DailyBenchmarkReturns = Parser.GetBenchmarkReturns();
            if (Parameter.DailyReturns != null && Parameter.DailyBenchmarkReturns != null && Parameter.DailyReturns.Count == Parameter.DailyBenchmarkReturns.Count)
            {
                Parameter.DailyExcessReturns = Parameter.DailyReturns.Zip(Parameter.DailyBenchmarkReturns, (first, second) => { return first - second; }).ToList();
            }
            else
            {
                Parameter.DailyExcessReturns = null;
            }
        }

        /// <summary>
        /// Scales a return over days steps to 252 steps: (1 + value)^(252 / days) - 1. For 0.10
        /// over 126 days this gives 1.1^2 - 1 = 0.21, and over 504 days 1.1^0.5 - 1 ≈ 0.0488. A NaN
        /// value or zero days gives NaN. A value below -1 makes the base negative, so Math.Pow also
        /// returns NaN for a non-integer exponent.
        /// </summary>
        private double AnnualizedReturn(double value, int days)
        {
            if (!double.IsNaN(value) && days != 0)
            {
                return Math.Pow(value + 1.0, 252.0 / days) - 1.0;
            }
            return double.NaN;
        }

        /// <summary>
        /// The caller does not wait for this method. Funds are assigned before the awaited parser
        /// call, so the summaries of SetResult read this result's funds; Positions may follow later.
        /// </summary>
        async private void UpdateParameterFundsAndPositions()
        {
            Parameter.Funds = Parser.GetFunds();
            var positionLists = await Parser.GetPositions();
            // A null result clears Positions. Otherwise the parser's groups are merged into one
            // list in the order they arrive.
            if (positionLists != null)
            {
                List<PositionData> PositionList = new List<PositionData>();
                foreach (var positionList in positionLists)
                {
                    PositionList.AddRange(positionList);
                }
                Parameter.Positions = PositionList;
            }
            else
            {
                Parameter.Positions = null;
            }
        }

        /// <summary>
        /// Orders are flattened into a concrete List&lt;OrderData&gt; because the Orders setter
        /// builds the grouped OrderView only for that type; a null result clears both.
        /// </summary>
        private void UpdateParameterOrders()
        {
            var orderLists = this.Parser.GetOrders();
            if (orderLists != null)
            {
                List<OrderData> orderList = new List<OrderData>();
                foreach (var orders in orderLists)
                {
                    orderList.AddRange(orders);
                }
                Parameter.Orders = orderList;
            }
            else
            {
                Parameter.Orders = null;
            }
        }

        /// <summary>
        /// Rolling information ratio: element i is CalculateUtils.Information over the first i + 1
        /// daily returns and benchmark returns, so n days cost n calls on growing prefixes. Both
        /// lists must be List&lt;double&gt;, or the result is empty. The benchmark list must be at
        /// least as long as the return list, because GetRange reads the same prefix from both.
        /// </summary>
        private IList<double> UpdateParameterInfomations()
        {
            IList<double> informations = new List<double>();
            List<double> dailyReturnList2 = Parameter.DailyReturns as List<double>;
            List<double> dailyBenchmarkReturnList2 = Parameter.DailyBenchmarkReturns as List<double>;
            if (dailyReturnList2 != null && dailyBenchmarkReturnList2 != null)
            {
                for (int i = 0; i < dailyReturnList2.Count; i++)
                {
                    informations.Add(CalculateUtils.Information(
                        dailyReturnList2.GetRange(0, i + 1), dailyBenchmarkReturnList2.GetRange(0, i + 1)));
                }
            }
            return informations;
        }

        /// <summary>
        /// Every series except Informations comes from the parser. Informations is computed here
        /// from the daily lists, which is why UpdateParamerterReturns must run first.
        /// </summary>
        private void UpdateParameterOtherValues()
        {
            Parameter.Alphas = Parser.GetAlphas();
            Parameter.Betas = Parser.GetBetas();
            Parameter.Sharpes = Parser.GetSharpes();
            Parameter.Volatilitys = Parser.GetVolatilitys();
            Parameter.Informations = this.UpdateParameterInfomations();
            Parameter.Drawdowns = Parser.GetDrawdowns();

            // Each headline figure is the last element of its series, or NaN for a null or empty
            // series; the Drawdown setter also updates ShowDrawdown.
            Parameter.Alpha = Parameter.Alphas != null && Parameter.Alphas.Count > 0 ? Parameter.Alphas[Parameter.Alphas.Count - 1] : double.NaN;
            Parameter.Beta = Parameter.Betas != null && Parameter.Betas.Count > 0 ? Parameter.Betas[Parameter.Betas.Count - 1] : double.NaN;
            Parameter.Sharpe = Parameter.Sharpes != null && Parameter.Sharpes.Count > 0 ? Parameter.Sharpes[Parameter.Sharpes.Count - 1] : double.NaN;
            Parameter.Volatility = Parameter.Volatilitys != null && Parameter.Volatilitys.Count > 0 ? Parameter.Volatilitys[Parameter.Volatilitys.Count - 1] : double.NaN;
            Parameter.Information = Parameter.Informations != null && Parameter.Informations.Count > 0 ? Parameter.Informations[Parameter.Informations.Count - 1] : double.NaN;
            Parameter.Drawdown = Parameter.Drawdowns != null && Parameter.Drawdowns.Count > 0 ? Parameter.Drawdowns[Parameter.Drawdowns.Count - 1] : double.NaN;
        }

        /// <summary>
        /// Builds one row per item returned by CalculateSummaryReturns, each with four
        /// SummaryReturnItem values for the recent one-, three-, six- and twelve-month windows.
        /// Rows are built only when the algorithm and benchmark summaries have equal counts, and
        /// index i in both is taken as the same period; otherwise SummaryReturns is null.
        /// </summary>
        private void UpdateSummaryReturns()
        {
            IList<double> treasuryPeriodReturnList = Parser.GetTreasuryPeriodReturns();
            IList<MonthReturnSummaryItem> algoReturnList = CalculateUtils.CalculateSummaryReturns(Parameter.Returns, Parameter.Times);
            IList<MonthReturnSummaryItem> benchmarkReturnList = CalculateUtils.CalculateSummaryReturns(Parameter.BenchmarkReturns, Parameter.Times);
            if (algoReturnList != null && benchmarkReturnList != null && algoReturnList.Count == benchmarkReturnList.Count)
            {
                IList<Tuple<DateTime, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem>> summaryReturns 
                    = new List<Tuple<DateTime, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem>>();
                int count = algoReturnList.Count;
                for (int i = 0; i < count; i++)
                {
                    SummaryReturnItem summaryItem1 = new SummaryReturnItem();
                    summaryItem1.Return = algoReturnList[i].RecentOneMonthReturn;
                    summaryItem1.BenchmarkReturn = benchmarkReturnList[i].RecentOneMonthReturn;
                    // Excess return is the plain difference of the window returns, so 0.04 - 0.01
                    // = 0.03. The annualized figures use each window's own day count: a one-month
                    // return of 0.02 over 21 days gives 1.02^12 - 1 ≈ 0.268.
                    summaryItem1.ExcessReturn = summaryItem1.Return - summaryItem1.BenchmarkReturn;
                    summaryItem1.AnnualizedReturn = AnnualizedReturn(algoReturnList[i].RecentOneMonthReturn, algoReturnList[i].RecentOneMonthDayCount);
                    summaryItem1.AnnualizeBenchmarkReturn = AnnualizedReturn(benchmarkReturnList[i].RecentOneMonthReturn, benchmarkReturnList[i].RecentOneMonthDayCount);
                    // The treasury value is read at the row's DayIndex in the parser's treasury
                    // list and is the same for all four windows of a row. That list must cover
                    // every DayIndex.
                    summaryItem1.TreasuryReturn = treasuryPeriodReturnList[algoReturnList[i].DayIndex];

                    SummaryReturnItem summaryItem2 = new SummaryReturnItem();
                    summaryItem2.Return = algoReturnList[i].RecentThreeMonthReturn;
                    summaryItem2.BenchmarkReturn = benchmarkReturnList[i].RecentThreeMonthReturn;
                    summaryItem2.ExcessReturn = summaryItem2.Return - summaryItem2.BenchmarkReturn;
                    summaryItem2.AnnualizedReturn = AnnualizedReturn(algoReturnList[i].RecentThreeMonthReturn, algoReturnList[i].RecentThreeMonthDayCount);
                    summaryItem2.AnnualizeBenchmarkReturn = AnnualizedReturn(benchmarkReturnList[i].RecentThreeMonthReturn, benchmarkReturnList[i].RecentThreeMonthDayCount);
                    summaryItem2.TreasuryReturn = treasuryPeriodReturnList[algoReturnList[i].DayIndex];

                    SummaryReturnItem summaryItem3 = new SummaryReturnItem();
                    summaryItem3.Return = algoReturnList[i].RecentSixMonthReturn;
                    summaryItem3.BenchmarkReturn = benchmarkReturnList[i].RecentSixMonthReturn;
                    summaryItem3.ExcessReturn = summaryItem3.Return - summaryItem3.BenchmarkReturn;
                    summaryItem3.AnnualizedReturn = AnnualizedReturn(algoReturnList[i].RecentSixMonthReturn, algoReturnList[i].RecentSixMonthDayCount);
                    summaryItem3.AnnualizeBenchmarkReturn = AnnualizedReturn(benchmarkReturnList[i].RecentSixMonthReturn, benchmarkReturnList[i].RecentSixMonthDayCount);
                    summaryItem3.TreasuryReturn = treasuryPeriodReturnList[algoReturnList[i].DayIndex];

                    SummaryReturnItem summaryItem4 = new SummaryReturnItem();
                    summaryItem4.Return = algoReturnList[i].RecentTwelveMonthReturn;
                    summaryItem4.BenchmarkReturn = benchmarkReturnList[i].RecentTwelveMonthReturn;
                    summaryItem4.ExcessReturn = summaryItem4.Return - summaryItem4.BenchmarkReturn;
                    summaryItem4.AnnualizedReturn = AnnualizedReturn(algoReturnList[i].RecentTwelveMonthReturn, algoReturnList[i].RecentTwelveMonthDayCount);
                    summaryItem4.AnnualizeBenchmarkReturn = AnnualizedReturn(benchmarkReturnList[i].RecentTwelveMonthReturn, benchmarkReturnList[i].RecentTwelveMonthDayCount);
                    summaryItem4.TreasuryReturn = treasuryPeriodReturnList[algoReturnList[i].DayIndex];

                    summaryReturns.Add(new Tuple<DateTime, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem>(
                        algoReturnList[i].Time, 
                        summaryItem1, 
                        summaryItem2, 
                        summaryItem3, 
                        summaryItem4
                        ));
                }
                Parameter.SummaryReturns = summaryReturns;
            }
            else
            {
                Parameter.SummaryReturns = null;
            }
        }

        /// <summary>
        /// The calculator returns alphas and betas together as a tuple. The casts pass null when
        /// the daily lists are not List&lt;double&gt;.
        /// </summary>
        private void UpdateSummaryAlphaBetas()
        {
            var resultTuple = CalculateUtils.CalculateSummaryAlphaBeta(Parameter.DailyReturns as List<double>, Parameter.DailyBenchmarkReturns as List<double>, Parameter.Times);
            Parameter.SummaryAlphas = resultTuple.Item1;
            Parameter.SummaryBetas = resultTuple.Item2;
        }

        private void UpdateSummarySharpes()
        {
            // Sharpe, volatility and information summaries are each delegated to CalculateUtils
            // with the same daily lists and Times, under the same List<double> cast rule.
            Parameter.SummarySharpes = CalculateUtils.CalculateSummarySharpe(Parameter.DailyReturns as List<double>, Parameter.Times);
        }

        private void UpdateSummaryVolatilitys()
        {
            Parameter.SummaryVolatilitys = CalculateUtils.CalculateSummaryVolatility(Parameter.DailyReturns as List<double>, Parameter.Times);
        }

        private void UpdateSummaryInformations()
        {
            Parameter.SummaryInformations = CalculateUtils.CalculateSummaryInformation(
                Parameter.DailyReturns as List<double>,
                Parameter.DailyBenchmarkReturns as List<double>, 
                Parameter.Times
                );
        }

        private void UpdateSummaryInformations_back2()
        {
            IList<Tuple<DateTime, double, double, double, double>> summaryInformations = new List<Tuple<DateTime, double, double, double, double>>();
            var varianceList = CalculateUtils.CalculateSummaryReturnSpreadsVariance(Parameter.DailyReturns as List<double>, Parameter.DailyBenchmarkReturns as List<double>, Parameter.Times);
            var excessReturnList = CalculateUtils.CalculateSummaryAverage(Parameter.DailyExcessReturns as List<double>, Parameter.Times);
            if (excessReturnList != null && varianceList != null && excessReturnList.Count == varianceList.Count)
            {
                for (int i = 0; i < excessReturnList.Count; i++)
                {
                    double information1 = double.NaN, information2 = double.NaN, information3 = double.NaN, information4 = double.NaN;
                    var excessReturnItem = excessReturnList[i];
                    var varErrorItem = varianceList[i];
                    if (!double.IsNaN(excessReturnItem.Item2) && !double.IsNaN(varErrorItem.Item2))
                    {
                        if (varErrorItem.Item2 == 0)
                        {
                            information1 = 0;
                        }
                        else
                        {
                            information1 = excessReturnItem.Item2 / (Math.Pow(varErrorItem.Item2, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(excessReturnItem.Item3) && !double.IsNaN(varErrorItem.Item3))
                    {
                        if (varErrorItem.Item3 == 0)
                        {
                            information2 = 0;
                        }
                        else
                        {
                            information2 = excessReturnItem.Item3 / (Math.Pow(varErrorItem.Item3, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(excessReturnItem.Item4) && !double.IsNaN(varErrorItem.Item4))
                    {
                        if (varErrorItem.Item4 == 0)
                        {
                            information3 = 0;
                        }
                        else
                        {
                            information3 = excessReturnItem.Item4 / (Math.Pow(varErrorItem.Item4, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(excessReturnItem.Item5) && !double.IsNaN(varErrorItem.Item5))
                    {
                        if (varErrorItem.Item5 == 0)
                        {
                            information4 = 0;
                        }
                        else
                        {
                            information4 = excessReturnItem.Item5 / (Math.Pow(varErrorItem.Item5, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    summaryInformations.Add(new Tuple<DateTime, double, double, double, double>(Parameter.SummaryReturns[i].Item1, information1, information2, information3, information4));
                }
            }
            Parameter.SummaryInformations = summaryInformations;
        }

        private void UpdateSummaryInformations_back()
        {
            IList<Tuple<DateTime, double, double, double, double>> summaryInformations = new List<Tuple<DateTime, double, double, double, double>>();
            var varianceList = CalculateUtils.CalculateSummaryReturnSpreadsVariance(Parameter.DailyReturns as List<double>, Parameter.DailyBenchmarkReturns as List<double>, Parameter.Times);
            if (Parameter.SummaryReturns != null && varianceList != null && Parameter.SummaryReturns.Count == varianceList.Count)
            {
                for (int i = 0; i < Parameter.SummaryReturns.Count; i++)
                {
                    double information1 = double.NaN, information2 = double.NaN, information3 = double.NaN, information4 = double.NaN;
                    var returnItem = Parameter.SummaryReturns[i];
                    var varErrorItem = varianceList[i];
                    if (!double.IsNaN(returnItem.Item2.AnnualizedReturn) && !double.IsNaN(returnItem.Item2.AnnualizeBenchmarkReturn) && !double.IsNaN(varErrorItem.Item2))
                    {
                        if (varErrorItem.Item2 == 0)
                        {
                            information1 = 0;
                        }
                        else
                        {
                            information1 = (returnItem.Item2.AnnualizedReturn - returnItem.Item2.AnnualizeBenchmarkReturn) / (Math.Pow(varErrorItem.Item2, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(returnItem.Item3.AnnualizedReturn) && !double.IsNaN(returnItem.Item3.AnnualizeBenchmarkReturn) && !double.IsNaN(varErrorItem.Item3))
                    {
                        if (varErrorItem.Item3 == 0)
                        {
                            information2 = 0;
                        }
                        else
                        {
                            information2 = (returnItem.Item3.AnnualizedReturn - returnItem.Item3.AnnualizeBenchmarkReturn) / (Math.Pow(varErrorItem.Item3, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(returnItem.Item4.AnnualizedReturn) && !double.IsNaN(returnItem.Item4.AnnualizeBenchmarkReturn) && !double.IsNaN(varErrorItem.Item4))
                    {
                        if (varErrorItem.Item4 == 0)
                        {
                            information3 = 0;
                        }
                        else
                        {
                            information3 = (returnItem.Item4.AnnualizedReturn - returnItem.Item4.AnnualizeBenchmarkReturn) / (Math.Pow(varErrorItem.Item4, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    if (!double.IsNaN(returnItem.Item5.AnnualizedReturn) && !double.IsNaN(returnItem.Item5.AnnualizeBenchmarkReturn) && !double.IsNaN(varErrorItem.Item5))
                    {
                        if (varErrorItem.Item5 == 0)
                        {
                            information4 = 0;
                        }
                        else
                        {
                            information4 = (returnItem.Item5.AnnualizedReturn - returnItem.Item5.AnnualizeBenchmarkReturn) / (Math.Pow(varErrorItem.Item5, 0.5) * Math.Pow(252.0, 0.5));
                        }
                    }
                    summaryInformations.Add(new Tuple<DateTime, double, double, double, double>(Parameter.SummaryReturns[i].Item1, information1, information2, information3, information4));
                }
            }
            Parameter.SummaryInformations = summaryInformations;
        }

        /// <summary>
        /// Drawdown summaries are computed from the fund records rather than from returns, and the
        /// SummaryDrawdowns setter then derives ShowSummaryDrawdowns.
        /// </summary>
        private void UpdateSummaryDrawdowns()
        {
            Parameter.SummaryDrawdowns = CalculateUtils.CalculateSummaryMaxDrowdown(Parameter.Funds as List<FundData>, Parameter.Times);
        }

        private IList<double> TestMaxDrowdowns()
        {
            IList<double> maxDrowdowns = new List<double>();
            List<FundData> fundDataList = Parameter.Funds as List<FundData>;
            if (fundDataList != null)
            {
                for (int i = 0; i < fundDataList.Count; i++)
                {
                    maxDrowdowns.Add(CalculateUtils.CalculateMaxDrowdown(fundDataList.GetRange(0, i + 1)));
                }
            }
            return maxDrowdowns;
        }

        private IList<double> TestUpateVolatilitys()
        {
            IList<double> volatilitys = new List<double>();
            List<double> dailyReturnList = Parser.GetReturns() as List<double>;
            if (dailyReturnList != null)
            {
                for (int i = 0; i < dailyReturnList.Count; i++)
                {
                    volatilitys.Add(CalculateUtils.Volatility(dailyReturnList.GetRange(0, i + 1)));
                }
            }

            return volatilitys;
        }

        private IList<double> TestUpdateBetas()
        {
            IList<double> betas = new List<double>();
            List<double> dailyReturnList = Parameter.DailyReturns as List<double>;
            List<double> dailyBenchmarkReturnList = Parameter.DailyBenchmarkReturns as List<double>;
            if (dailyReturnList != null && dailyBenchmarkReturnList != null)
            {
                for (int i = 0; i < dailyReturnList.Count; i++)
                {
                    double value = 0.0;
                    double variance = CalculateUtils.Variance(dailyBenchmarkReturnList.GetRange(0, i + 1));
                    double covariance = CalculateUtils.Covariance(dailyReturnList.GetRange(0, i + 1), dailyBenchmarkReturnList.GetRange(0, i + 1));
                    if (variance != 0 && !double.IsNaN(variance) && !double.IsNaN(covariance))
                    {
                        value = covariance / variance;
                    }
                    betas.Add(value);
                }
            }
            return betas;
        }

        private IList<double> TestUpdateAlphas()
        {
            IList<double> alphas = new List<double>();
            List<double> betas = Parameter.Betas as List<double>;
            List<double> dailyReturnList = Parameter.DailyReturns as List<double>;
            List<double> dailyBenchmarkReturnList = Parameter.DailyBenchmarkReturns as List<double>;
            if (dailyReturnList != null && dailyBenchmarkReturnList != null)
            {
                for (int i = 0; i < dailyReturnList.Count; i++)
                {
                    double alpha = 0.0;
                    alpha = dailyReturnList.GetRange(0, i + 1).Zip(dailyBenchmarkReturnList.GetRange(0, i + 1), (first, second) => { return first - betas[i] * second; }).Average() * 252.0;
                    alphas.Add(alpha);
                }
            }
            return alphas;
        }

        private IList<double> TestUpdateSharpes()
        {
            IList<double> sharpes = new List<double>();
            List<double> dailyReturnList = Parameter.DailyReturns as List<double>;
            if (dailyReturnList != null)
            {
                for (int i = 0; i < dailyReturnList.Count; i++)
                {
                    sharpes.Add(CalculateUtils.Sharpe(dailyReturnList.GetRange(0, i + 1)));
                }
            }
            return sharpes;
        }

        /// <summary>
        /// With bNew true, both curves are cleared and the animation timer draws them. With false,
        /// both full curves are recomputed for the current ChartSize, as after a resize. In both
        /// cases the grid, axis labels, time labels and cursor marks are redrawn right away, so
        /// they appear before an animated curve is complete.
        /// </summary>
        public void UpdateReturnChart(bool bNew)
        {
            if (bNew)
            {
                this.StartReturnPointAnimation();
            }
            else
            {
                this.ReturnChart.ReturnPoints = GraphicUtils.CalculatePoints(Parameter.Returns, Parameter.MinReferenceReturnValue, Parameter.MaxReferenceReturnValue, this.ReturnChart.ChartSize, Parameter.Returns != null ? Parameter.Returns.Count : 0);
                this.ReturnChart.BenchmarkReturnPoints = GraphicUtils.CalculatePoints(Parameter.BenchmarkReturns, Parameter.MinReferenceReturnValue, Parameter.MaxReferenceReturnValue, this.ReturnChart.ChartSize, Parameter.BenchmarkReturns != null ? Parameter.BenchmarkReturns.Count : 0);
            }
            // Five grid lines, the same count as the gap count passed to GetReferenceValueSerial.
            this.ReturnChart.GridDrawing = GraphicUtils.HorizontalGridLine(this.ReturnChart.ChartSize, 5);
            // The axis labels are drawn in a fixed strip 68 units wide and as tall as the return
            // chart.
            this.ReturnReferenceList = GraphicUtils.VerticalTextList(Parameter.ReferenceReturnList, new Size(68, this.ReturnChart.ChartSize.Height), "p2");
            this.TimeSequenceChart.TimeSequence = GraphicUtils.HoriztontalTimeList(Parameter.Times, this.TimeSequenceChart.ChartSize);
            this.ReturnChart.UpdateCursorLines();
            this.ReturnChart.UpdateCursorReturnPoint();
        }

        #region animation
        /// <summary>
        /// Ticks left in the current animation run; StartReturnPointAnimation resets it to 10.
        /// </summary>
        private int _AnimationCount = 10;

        /// <summary>
        /// Guards the lazy creation of the timer and the IsEnabled switch.
        /// </summary>
        object _ReturnPointAnimationTimerLock = new object();
        DispatcherTimer _ReturnPointAnimationTimer;

        /// <summary>
        /// The timer is created on the first enable and then kept. Later calls only switch
        /// IsEnabled, so stopping pauses the same timer, and a new start reuses it with its single
        /// Tick handler. A disable request before any timer exists does nothing. Ticks run on the
        /// dispatcher of the thread that created the timer.
        /// </summary>
        private void OperateReturnPointTimer(bool bEnable)
        {
            lock (_ReturnPointAnimationTimerLock)
            {
                if (_ReturnPointAnimationTimer == null)
                {
                    if (bEnable)
                    {
                        _ReturnPointAnimationTimer = new DispatcherTimer();
                        _ReturnPointAnimationTimer.Interval = TimeSpan.FromMilliseconds(50);
                        _ReturnPointAnimationTimer.Tick += (sender, arg) =>
                        {
                            // Once ten counted ticks have passed, the next tick stops the timer
                            // without drawing.
                            if (_AnimationCount <= 0)
                            {
                                this.StopReturnPointAnimation();
                                return;
                            }

                            if (this.Parameter != null && this.Parameter.Returns != null && this.Parameter.Returns.Count > 0)
                            {
                                // Each tick extends the curve by max(1, remaining / ticks left)
                                // points, so the last counted tick takes everything still missing.
                                // With 100 returns, each of the ten ticks adds 10 (100/10, 90/9,
                                // …, 10/1). With 7 returns, one point is added per tick until all
                                // 7 are drawn, and the last three ticks add nothing.
                                int currentCount = this.ReturnChart.ReturnPoints != null ? this.ReturnChart.ReturnPoints.Count : 0;
                                int otherCount = this.Parameter.Returns.Count - currentCount;
                                if (otherCount > 0)
                                {
                                    int intervalCount = Math.Max(1, otherCount / _AnimationCount);
                                    IList<double> newReturns = Parameter.Returns.Take(currentCount + intervalCount).ToList();
                                    // The partial list is laid out with the full series count, the
                                    // same count that the non-animated path passes.
                                    this.ReturnChart.ReturnPoints = GraphicUtils.CalculatePoints(newReturns, Parameter.MinReferenceReturnValue, Parameter.MaxReferenceReturnValue, this.ReturnChart.ChartSize, this.Parameter.Returns.Count);
                                }
                            }

                            // The benchmark curve is stepped the same way, independently of the
                            // return curve.
                            if (this.Parameter != null && this.Parameter.BenchmarkReturns != null && this.Parameter.BenchmarkReturns.Count > 0)
                            {
                                int currentCount = this.ReturnChart.BenchmarkReturnPoints != null ? this.ReturnChart.BenchmarkReturnPoints.Count : 0;
                                int otherCount = this.Parameter.BenchmarkReturns.Count - currentCount;
                                if (otherCount > 0)
                                {
                                    int intervalCount = Math.Max(1, otherCount / _AnimationCount);
                                    IList<double> newBenchmarkReturns = this.Parameter.BenchmarkReturns.Take(currentCount + intervalCount).ToList();
                                    this.ReturnChart.BenchmarkReturnPoints = GraphicUtils.CalculatePoints(newBenchmarkReturns, Parameter.MinReferenceReturnValue, Parameter.MaxReferenceReturnValue, this.ReturnChart.ChartSize, this.Parameter.BenchmarkReturns.Count);
                                }
                            }

                            // The counter falls once per tick, even when nothing was added.
                            _AnimationCount--;
                        };
                        _ReturnPointAnimationTimer.Start();
                    }
                }
                else
                {
                    _ReturnPointAnimationTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Clearing the point lists makes the first tick start from zero points. The counter is
        /// reset before the timer is enabled, so a reused timer starts a full ten-tick run.
        /// </summary>
        private void StartReturnPointAnimation()
        {
            _AnimationCount = 10;
            this.ReturnChart.ReturnPoints = null;
            this.ReturnChart.BenchmarkReturnPoints = null;
            this.OperateReturnPointTimer(true);
        }

        private void StopReturnPointAnimation()
        {
            this.OperateReturnPointTimer(false);
        }
        #endregion

        /// <summary>
        /// Picks a round step for the return axis and returns gapCount + 1 tick values in
        /// descending order that cover [min, max]. It tries the candidate steps from the smallest
        /// upward and takes each one larger than (max - min) / gapCount. For each, it rounds max up
        /// to a multiple of the step and steps down gapCount times, and the first list whose top is
        /// ≥ max and bottom ≤ min wins. It returns null for gapCount ≤ 0 and an empty list when no
        /// step fits.
        /// </summary>
        private IList<double> GetReferenceValueSerial(decimal min, decimal max, int gapCount)
        {
            if (gapCount <= 0)
            {
                return null;
            }

            IList<double> reference = new List<double>()
            { 
                0.0005d, 0.001d, 0.002d, 0.0025d, 0.005d, 0.01d, 0.02d, 0.05d, 0.1d, 0.2d, 
                0.25d, 0.3d, 0.4d, 0.5d, 0.75d, 1d, 2d, 5d, 10d, 20d, 50d, 100d, 200d, 300d, 400d, 
                500d, 600d, 800d, 1000d, 2000d, 4000d, 5000d, 10000d
            };
            // The work is done in decimal, so steps such as 0.05 and their multiples are exact and
            // the remainder test below is not thrown off by binary rounding.
            decimal bigger = (max - min) / gapCount;
            for (int i = 0; i < reference.Count; i++)
            {
                if (bigger < (decimal)reference[i])
                {
                    decimal value = (decimal)reference[i];
                    // Rounds max up to a multiple of the step. For max 0.12 and step 0.05, 0.12 /
                    // 0.05 = 2.4 is truncated to 2, and 1 is added for the nonzero remainder,
                    // giving 0.15. An exact multiple such as 0.10 stays 0.10.
                    decimal movedMax = ((int)(max / value) + ((max % value) == 0 ? 0 : 1)) * value;
                    IList<decimal> valueList = new List<decimal>();
                    valueList.Add(movedMax);
                    int count = gapCount;
                    while (count-- > 0)
                    {
                        valueList.Add(movedMax = movedMax - value);
                    }
                    // Example with min -0.03, max 0.12 and gapCount 5: bigger is 0.03, the first
                    // larger step is 0.05, and the values 0.15, 0.10, 0.05, 0, -0.05, -0.10 cover
                    // the range and are returned. If the bottom stays above min, the next larger
                    // step is tried. For min = max = 0 the list is 0, -0.0005, …, -0.0025.
                    if (valueList[0] >= max && valueList[valueList.Count - 1] <= min)
                    {
                        return valueList.Select(x => { return (double)x; }).ToList();
                    }
                }
            }
            return new List<double>();
        }
        #endregion
        #endregion

        #region Private Method
        /// <summary>
        /// Maps X linearly onto the Returns indexes and rounds to the nearest one. For x 150 in
        /// width 300 with 11 returns, 150 / 300 × 10 + 0.5 = 5.5, which truncates to 5. The result
        /// is clamped to 0..Count - 1, and -1 is returned when Returns is null or empty.
        /// </summary>
        public int GetIndexByXInResultChart(double x, double width)
        {
            int index = -1;
            if (Parameter.Returns == null || Parameter.Returns.Count == 0)
            {
                return index;
            }
            index = (int)(((x) / width) * (Parameter.Returns.Count - 1) + 0.5);
            index = Math.Max(0, index);
            index = Math.Min(Parameter.Returns.Count - 1, index);
            return index;
        }

        /// <summary>
        /// Places the tooltip 8 units left of the pointer, or 8 units right of it when it would
        /// cross the left edge, and centres it vertically on the pointer while keeping it 8 units
        /// inside the bottom and top. Example: pointer (20, 100), tooltip 100 × 60, chart height
        /// 300 gives X 20 - 100 - 8 = -88, moved to 28, and Y min(232, 70) = 70, then max(8, 70) =
        /// 70. The top bound is applied last, so it wins when the chart is shorter than the
        /// tooltip.
        /// </summary>
        private void UpdateCursorChartLocation()
        {
            if (this.CursorData != null)
            {
                Point point = new Point();
                double minToSystemMouseOffset= 8d;
                point.X = this.MousePointInReturnChart.X - this.CursorChartSize.Width - minToSystemMouseOffset;
                if (point.X < 0)
                {
                    point.X = this.MousePointInReturnChart.X + minToSystemMouseOffset;
                }
                point.Y = Math.Min(this.ReturnChart.ChartSize.Height - this.CursorChartSize.Height - minToSystemMouseOffset, this.MousePointInReturnChart.Y - this.CursorChartSize.Height / 2);
                point.Y = Math.Max(minToSystemMouseOffset, point.Y);
                this.CursorChartLocation = point;
            }
        }
        #endregion
    }
}
