/*
 * Holds the bindable state for one back-test result page and the small helpers around it.
 * ResultParameter stores the series, rolling summaries and headline figures that ResultViewModel
 * writes after each parse. Each setter raises a change notification only when the new value
 * differs, so a bound view refreshes once per assignment. Three setters also derive a second
 * property: Orders builds the date-grouped OrderView, SummaryDrawdowns builds the absolute-value
 * ShowSummaryDrawdowns, and Drawdown sets ShowDrawdown. ResultCategoryDateTemplateSelector maps
 * the view model's current category text to a template resource, ResultCursorData carries the
 * values shown under the mouse, and ResultFieldKeys names result fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    /// <summary>
    /// Chooses the content template of the result page from the current category of a
    /// ResultViewModel. The dictionary keys are the same strings that ResultViewModel exposes as
    /// its _Result_* category properties, so a new category needs an entry in both places.
    /// </summary>
    public class ResultCategoryDateTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            // All three checks must pass before the lookup: the item is a ResultViewModel, its
            // category text is non-empty, and the text is a known key. In any other case the
            // method returns null, so no template is chosen here.
            if(item is ResultViewModel resultViewModel && !string.IsNullOrEmpty(resultViewModel.CurrentResultCategoryText) && _ResultCategoryTextList.ContainsKey(resultViewModel.CurrentResultCategoryText))
            {
                // The dictionary value is a resource key, not a template. The resource is read
                // from Application.Current.Resources, so each key must be defined at application
                // level, and a resource of another type makes the cast throw.
                return (DataTemplate)Application.Current.Resources[_ResultCategoryTextList[resultViewModel.CurrentResultCategoryText]];
            }
            return null;
        }

        /// <summary>
        /// Static map from category text to the resource key of its template, shared by every
        /// selector instance.
        /// </summary>
        static Dictionary<string, string> _ResultCategoryTextList = new Dictionary<string, string>()
        {
            { "Res_StrategyOverview", StaticVariable.IDT_Result_StrategyResult_StrategyOverview },
            { "Res_WarehouseTransferRecord", StaticVariable.IDT_Result_StrategyResult_WarehouseTransferRecord },
            { "Res_PositionRecord", StaticVariable.IDT_Result_StrategyResult_PositionRecord },
            { "Res_EarningRate", StaticVariable.IDT_Result_StrategyResult_EarningRate },
            { "Res_Alpha", StaticVariable.IDT_Result_StrategyResult_Alpha },
            { "Res_Beta", StaticVariable.IDT_Result_StrategyResult_Beta },
            { "Res_SharpeRatio", StaticVariable.IDT_Result_StrategyResult_SharpeRatio },
            { "Res_YieldVolatility", StaticVariable.IDT_Result_StrategyResult_YieldVolatility },
            { "Res_InformationRatio", StaticVariable.IDT_Result_StrategyResult_InformationRatio },
            { "Res_MaximumWithdrawal", StaticVariable.IDT_Result_StrategyResult_MaximumWithdrawal }
        };
    }

    /// <summary>
    /// Snapshot of the return-chart point under the mouse. ResultViewModel builds a new instance
    /// for each valid cursor index from Times, Returns and BenchmarkReturns at that index, and uses
    /// null when there is no cursor.
    /// </summary>
    public class ResultCursorData : BindableBase
    {
        DateTime _Time;
        double _Return;
        double _BenchmarkReturn;

        public DateTime Time { get { return _Time; } set { if (_Time != value) { _Time = value; OnPropertyChanged("Time"); } } }
        /// <summary>
        /// Each setter compares before it assigns, so setting an equal value raises no
        /// PropertyChanged. For double, NaN never equals itself, so assigning NaN again always
        /// raises it.
        /// </summary>
        public double Return { get { return _Return; } set { if (_Return != value) { _Return = value; OnPropertyChanged("Return"); } } }
        public double BenchmarkReturn { get { return _BenchmarkReturn; } set { if (_BenchmarkReturn != value) { _BenchmarkReturn = value; OnPropertyChanged("BenchmarkReturn"); } } }
    }

    /// <summary>
    /// String names of result fields, grouped as period series and trade records, then per-period
    /// risk measures, then the treasury period return.
    /// </summary>
    public static class ResultFieldKeys
    {
        public static readonly string Algo_Period_Return = "algorithm_period_return";
        public static readonly string Benchmark_Period_Return = "benchmark_period_return";
        public static readonly string Time = "";
        public static readonly string Position = "positions";
        public static readonly string EndingCash = "ending_cash";
        public static readonly string Pnl = "pnl";
        public static readonly string PortfolioValue = "portfolio_value";
        public static readonly string Orders = "orders";
        public static readonly string Transactions = "transactions";

        public static readonly string ExcessReturn = "excess_return";
        public static readonly string Alpha = "alpha";
        public static readonly string Beta = "beta";
        public static readonly string Sharpe = "sharpe";
        public static readonly string Volatility = "algo_volatility";
        public static readonly string Information = "information";
        public static readonly string Drawdown = "max_drawdown";
        public static readonly string Return = "returns";
        public static readonly string BenchmarkReturn = "benchmark_return";

        public static readonly string Treasury_Period_Return = "treasury_period_return";
    }

    /// <summary>
    /// Shared state of one back-test result. ResultViewModel writes it after each parse, and
    /// ReturnChart and TimeSequenceChart receive the same instance in their constructors, so every
    /// binding reads one object. List properties notify only when a different list instance is
    /// assigned, and changing items inside an existing list raises nothing, so updates replace
    /// whole lists.
    /// </summary>
    public class ResultParameter : BindableBase
    {
        /// <summary>
        /// Axis bounds copied from ReferenceReturnList. That list is built in descending order, so
        /// MinReferenceReturnValue holds its first and largest element and MaxReferenceReturnValue
        /// its last and smallest.
        /// </summary>
        double _MaxReferenceReturnValue;
        double _MinReferenceReturnValue;
        /// <summary>
        /// Tick values of the return axis, gapCount + 1 of them from the top down, as built by
        /// ResultViewModel.GetReferenceValueSerial.
        /// </summary>
        IList<double> _ReferenceReturnList;
        /// <summary>
        /// Period series whose last elements become Return and BenchmarkReturn. The Daily lists are
        /// the per-step series that the information ratios and the rolling summaries are computed
        /// from.
        /// </summary>
        IList<double> _Returns;
        IList<double> _BenchmarkReturns;
        IList<double> _DailyReturns;
        IList<double> _DailyBenchmarkReturns;
        IList<double> _ExcessReturns;
        IList<double> _DailyExcessReturns;
        IList<DateTime> _Times;
        IList<double> _Alphas;
        IList<double> _Betas;
        IList<double> _Sharpes;
        IList<double> _Volatilitys;
        IList<double> _Informations;
        IList<double> _Drawdowns;
        /// <summary>
        /// Index into Returns, BenchmarkReturns and Times of the point under the mouse, or -1 when
        /// the pointer is outside the chart or there is no data.
        /// </summary>
        int _CursorIndex;
        /// <summary>
        /// Positions and Orders are lists that ResultViewModel flattens from the parser's groups.
        /// Funds is passed on as List&lt;FundData&gt; to the drawdown summary.
        /// </summary>
        IList<PositionData> _Positions;
        IList<FundData> _Funds;
        IList<OrderData> _Orders;
        /// <summary>
        /// Grouped view over Orders, rebuilt whenever a different Orders list is assigned.
        /// </summary>
        System.Windows.Data.CollectionView _OrderView;
        /// <summary>
        /// In SummaryReturns each row holds a date and four items for the recent one-, three-, six-
        /// and twelve-month windows, in that order.
        /// </summary>
        IList<Tuple<DateTime, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem>> _SummaryReturns;
        IList<Tuple<DateTime, double, double, double, double>> _SummaryAlphas;
        IList<Tuple<DateTime, double, double, double, double>> _SummaryBetas;
        IList<Tuple<DateTime, double, double, double, double>> _SummarySharpes;
        IList<Tuple<DateTime, double, double, double, double>> _SummaryVolatilitys;
        IList<Tuple<DateTime, double, double, double, double>> _SummaryInformations;
        IList<Tuple<DateTime, double, double, double, double>> _SummaryDrawdowns;
        /// <summary>
        /// Absolute-value copy of _SummaryDrawdowns used for display; it is written only through
        /// the SummaryDrawdowns setter.
        /// </summary>
        IList<Tuple<DateTime, double, double, double, double>> _ShowSummaryDrawdowns;

        /// <summary>
        /// Headline figures: ResultViewModel sets each one to the last element of its series, or to
        /// NaN when the series is null or empty.
        /// </summary>
        double _Return;
        double _AnnualizedReturn;
        double _BenchmarkReturn;
        double _AnnualizedBenchmarkReturn;
        double _Alpha;
        double _Beta;
        double _Sharpe;
        double _Volatility;
        double _Information;
        double _Drawdown;
        double _ShowDrawdown;

        public double MaxReferenceReturnValue { get { return _MaxReferenceReturnValue; } set { if (_MaxReferenceReturnValue != value) { _MaxReferenceReturnValue = value; OnPropertyChanged("MaxReferenceReturnValue"); } } }
        public double MinReferenceReturnValue { get { return _MinReferenceReturnValue; } set { if (_MinReferenceReturnValue != value) { _MinReferenceReturnValue = value; OnPropertyChanged("MinReferenceReturnValue"); } } }
        public IList<double> ReferenceReturnList { get { return _ReferenceReturnList; } set { if (_ReferenceReturnList != value) { _ReferenceReturnList = value; OnPropertyChanged("ReferenceReturnList"); } } }
        public IList<double> Returns { get { return _Returns; } set { if (_Returns != value) { _Returns = value; OnPropertyChanged("Returns"); } } }
        public IList<double> BenchmarkReturns { get { return _BenchmarkReturns; } set { if (_BenchmarkReturns != value) { _BenchmarkReturns = value; OnPropertyChanged("BenchmarkReturns"); } } }
        public IList<double> DailyReturns { get { return _DailyReturns; } set { if (_DailyReturns != value) { _DailyReturns = value; OnPropertyChanged("DailyReturns"); } } }
        public IList<double> DailyBenchmarkReturns { get { return _DailyBenchmarkReturns; } set { if (_DailyBenchmarkReturns != value) { _DailyBenchmarkReturns = value; OnPropertyChanged("DailyBenchmarkReturns"); } } }
        public IList<double> ExcessReturns { get { return _ExcessReturns; } set { if (_ExcessReturns != value) { _ExcessReturns = value; OnPropertyChanged("ExcessReturns"); } } }
        public IList<double> DailyExcessReturns { get { return _DailyExcessReturns; } set { if (_DailyExcessReturns != value) { _DailyExcessReturns = value; OnPropertyChanged("DailyExcessReturns"); } } }
        public IList<DateTime> Times { get { return _Times; } set { if (_Times != value) { _Times = value; OnPropertyChanged("Times"); } } }
        public IList<double> Alphas { get { return _Alphas; } set { if (_Alphas != value) { _Alphas = value; OnPropertyChanged("Alphas"); } } }
        public IList<double> Betas { get { return _Betas; } set { if (_Betas != value) { _Betas = value; OnPropertyChanged("Betas"); } } }
        public IList<double> Sharpes { get { return _Sharpes; } set { if (_Sharpes != value) { _Sharpes = value; OnPropertyChanged("Sharpes"); } } }
        public IList<double> Volatilitys { get { return _Volatilitys; } set { if (_Volatilitys != value) { _Volatilitys = value; OnPropertyChanged("Volatilitys"); } } }
        public IList<double> Informations { get { return _Informations; } set { if (_Informations != value) { _Informations = value; OnPropertyChanged("Informations"); } } }
        public IList<double> Drawdowns { get { return _Drawdowns; } set { if (_Drawdowns != value) { _Drawdowns = value; OnPropertyChanged("Drawdowns"); } } }
        public int CursorIndex { get { return _CursorIndex; } set { if (_CursorIndex != value) { _CursorIndex = value; OnPropertyChanged("CursorIndex"); } } }
        public IList<PositionData> Positions { get { return _Positions; } set { if (_Positions != value) { _Positions = value; OnPropertyChanged("Positions"); } } }
        public IList<FundData> Funds { get { return _Funds; } set { if (_Funds != value) { _Funds = value; OnPropertyChanged("Funds"); } } }
        public IList<OrderData> Orders
        {
            get { return _Orders; }
            set
            {
                if (_Orders != value)
                {
                    _Orders = value;
                    OnPropertyChanged("Orders");
                    // The view is built only when a List<OrderData> is assigned. Any other IList
                    // implementation, or null, makes the cast yield null, so OrderView becomes
                    // null and the grouping is gone.
                    OrderView = CreateOrderView(Orders as List<OrderData>);
                }
            }
        }

        /// <summary>
        /// Wraps the list in a ListCollectionView grouped by a property named Date on each item.
        /// The view reads the list in place, so items added to the list later are not seen until
        /// the view is refreshed.
        /// </summary>
        System.Windows.Data.CollectionView CreateOrderView(List<OrderData> orders)
        {
            if (orders == null)
            {
                return null;
            }
            var view = new System.Windows.Data.ListCollectionView(orders);

            // DeferRefresh suspends refreshing until the using block ends, so the grouping is
            // applied in a single refresh when the block disposes.
            using (view.DeferRefresh())
            {
                // PropertyGroupDescription resolves "Date" by name at run time. Renaming that
                // property on OrderData removes the grouping without a compile error.
                view.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Date"));
            }

            return view;
        }

        public System.Windows.Data.CollectionView OrderView
        {
            get { return _OrderView; }
            set
            {
                if (_OrderView != value)
                {
                    _OrderView = value;
                    OnPropertyChanged("OrderView");
                }
            }
        }
        public IList<Tuple<DateTime, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem, SummaryReturnItem>> SummaryReturns { get { return _SummaryReturns; } set { if (_SummaryReturns != value) { _SummaryReturns = value; OnPropertyChanged("SummaryReturns"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummaryAlphas { get { return _SummaryAlphas; } set { if (_SummaryAlphas != value) { _SummaryAlphas = value; OnPropertyChanged("SummaryAlphas"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummaryBetas { get { return _SummaryBetas; } set { if (_SummaryBetas != value) { _SummaryBetas = value; OnPropertyChanged("SummaryBetas"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummarySharpes { get { return _SummarySharpes; } set { if (_SummarySharpes != value) { _SummarySharpes = value; OnPropertyChanged("SummarySharpes"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummaryVolatilitys { get { return _SummaryVolatilitys; } set { if (_SummaryVolatilitys != value) { _SummaryVolatilitys = value; OnPropertyChanged("SummaryVolatilitys"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummaryInformations { get { return _SummaryInformations; } set { if (_SummaryInformations != value) { _SummaryInformations = value; OnPropertyChanged("SummaryInformations"); } } }
        public IList<Tuple<DateTime, double, double, double, double>> SummaryDrawdowns
        {
            get { return _SummaryDrawdowns; }
            set
            {
                if (_SummaryDrawdowns != value)
                {
                    _SummaryDrawdowns = value;
                    OnPropertyChanged("SummaryDrawdowns");
                    if (_SummaryDrawdowns != null)
                    {
                        // Only a non-null list is mapped. Each row keeps its date and turns every
                        // value into its magnitude, so (-0.12, NaN, -0.05, -0.3) becomes (0.12,
                        // NaN, 0.05, 0.3).
                        ShowSummaryDrawdowns = _SummaryDrawdowns.Select(x => new Tuple<DateTime, double, double, double, double>(x.Item1, Double.IsNaN(x.Item2) ? Double.NaN : Math.Abs(x.Item2), Double.IsNaN(x.Item3) ? Double.NaN : Math.Abs(x.Item3), Double.IsNaN(x.Item4) ? Double.NaN : Math.Abs(x.Item4), Double.IsNaN(x.Item5) ? Double.NaN : Math.Abs(x.Item5))).ToList();
                    }
                }
            }
        }

        public IList<Tuple<DateTime, double, double, double, double>> ShowSummaryDrawdowns { get { return _ShowSummaryDrawdowns; } set { if (_ShowSummaryDrawdowns != value) { _ShowSummaryDrawdowns = value; OnPropertyChanged("ShowSummaryDrawdowns"); } } }

        public double Return { get { return _Return; } set { if (_Return != value) { _Return = value; OnPropertyChanged("Return"); } } }
        public double AnnualizedReturn { get { return _AnnualizedReturn; } set { if (_AnnualizedReturn != value) { _AnnualizedReturn = value; OnPropertyChanged("AnnualizedReturn"); } } }
        public double BenchmarkReturn { get { return _BenchmarkReturn; } set { if (_BenchmarkReturn != value) { _BenchmarkReturn = value; OnPropertyChanged("BenchmarkReturn"); } } }
        public double AnnualizedBenchmarkReturn { get { return _AnnualizedBenchmarkReturn; } set { if (_AnnualizedBenchmarkReturn != value) { _AnnualizedBenchmarkReturn = value; OnPropertyChanged("AnnualizedBenchmarkReturn"); } } }
        public double Alpha { get { return _Alpha; } set { if (_Alpha != value) { _Alpha = value; OnPropertyChanged("Alpha"); } } }
        public double Beta { get { return _Beta; } set { if (_Beta != value) { _Beta = value; OnPropertyChanged("Beta"); } } }
        public double Sharpe { get { return _Sharpe; } set { if (_Sharpe != value) { _Sharpe = value; OnPropertyChanged("Sharpe"); } } }
        public double Volatility { get { return _Volatility; } set { if (_Volatility != value) { _Volatility = value; OnPropertyChanged("Volatility"); } } }
        public double Information { get { return _Information; } set { if (_Information != value) { _Information = value; OnPropertyChanged("Information"); } } }
        public double Drawdown
        {
            get
            {
                return _Drawdown;
            }
            set
            {
                if (_Drawdown != value)
                {
                    _Drawdown = value;
                    OnPropertyChanged("Drawdown");
                    // Drawdown keeps the value as given, and ShowDrawdown carries its magnitude:
                    // -0.18 gives 0.18, and NaN stays NaN. Because NaN != NaN, assigning NaN twice
                    // passes the change test both times and sets ShowDrawdown again.
                    if (!Double.IsNaN(_Drawdown))
                    {
                        ShowDrawdown = Math.Abs(_Drawdown);
                    }
                    else
                    {
                        ShowDrawdown = Double.NaN;
                    }
                }
            }
        }

        public double ShowDrawdown { get { return _ShowDrawdown; } set { if (_ShowDrawdown != value) { _ShowDrawdown = value; OnPropertyChanged("ShowDrawdown"); } } }
    }
}
