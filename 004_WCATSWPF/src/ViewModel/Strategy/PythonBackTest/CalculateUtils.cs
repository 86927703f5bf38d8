/*
 * Computes return statistics for backtest series (variance, covariance, beta, alpha, volatility,
 * Sharpe and information ratios, maximum drawdown and annualized averages) and monthly summaries
 * of each. Each summary method turns a date list into the inclusive last row index of every run of
 * equal months using ExtractMonth or ExtractMonthValue. For each month i it then slices the
 * parallel lists into trailing windows of one, three, six and twelve month runs and passes each
 * slice to a scalar statistic. A column stays NaN until enough months exist, and the first full
 * window of each length starts at row 0. Inputs are parallel lists with equal counts, in time
 * order, since month boundaries are found by comparing neighbouring dates.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class CalculateUtils
    {
        /// <summary>
        /// Population covariance: the mean of the products of paired deviations, divided by n
        /// rather than n-1. Returns NaN when either input is null or the counts differ. Two empty
        /// sequences pass the check and reach Average, which throws InvalidOperationException on an
        /// empty sequence. Example: [1,3] and [2,6] have means 2 and 4, and products (-1)(-2)=2 and
        /// (1)(2)=2, so the result is 2.
        /// </summary>
        public static double Covariance(IEnumerable<double> values1, IEnumerable<double> values2)
        {
            // Count() enumerates each sequence, and Average and Zip enumerate them again, so lazy
            // inputs are evaluated several times.
            if (values1 != null && values2 != null && values1.Count() == values2.Count())
            {
                double avg1 = values1.Average();
                double avg2 = values2.Average();
                return values1.Zip(values2, (first, second) => (first - avg1) * (second - avg2)).Average();
            }
            return double.NaN;
        }

        /// <summary>
        /// Population variance with the n divisor, matching Covariance so that Beta divides like
        /// with like. Needs at least two values, otherwise NaN. Example: [1,3] has mean 2 and
        /// squared deviations 1 and 1, giving 1.
        /// </summary>
        public static double Variance(IEnumerable<double> values)
        {
            if (values != null && values.Count() > 1)
            {
                double avg = values.Average();
                return values.Select(x => Math.Pow(x - avg, 2)).Average();
            }
            return double.NaN;
        }

        /// <summary>
        /// Sample variance with the n-1 divisor, used by Volatility. Example: [1,3] gives (1+1)/1 =
        /// 2, twice what Variance returns for the same input.
        /// </summary>
        public static double Variance2(IEnumerable<double> values)
        {
            if (values != null && values.Count() > 1)
            {
                double avg = values.Average();
                return values.Select(x => Math.Pow(x - avg, 2)).Sum() / (values.Count() - 1);
            }
            return double.NaN;
        }

        /// <summary>
        /// Treats each value as a cumulative return from a common start and turns the series into
        /// per-step returns. Step i is (1+c[i])/(1+c[i-1]) - 1, written here as
        /// (c[i]-c[i-1])/(1+c[i-1]). Example: [0.1, 0.21] gives [0.1, 0.1]. Null or empty input
        /// gives an empty list. A previous value of -1 makes the divisor zero, and double division
        /// then yields infinity or NaN instead of throwing.
        /// </summary>
        public static IList<double> PeriodReturnToDailyReturn(IList<double> periodReturns)
        {
            IList<double> dailyReturns = new List<double>();
            if (periodReturns != null && periodReturns.Count > 0)
            {
                // The first step has no predecessor, so its cumulative value is already its own
                // step return.
                dailyReturns.Add(periodReturns[0]);
                for (int i = 1; i < periodReturns.Count; ++i)
                {
                    dailyReturns.Add((periodReturns[i] - periodReturns[i - 1]) / (1.0 + periodReturns[i - 1]));
                }
            }
            return dailyReturns;
        }

        /// <summary>
        /// Finds month boundaries: for each run of neighbouring dates that share a Month value, it
        /// records the run's last date and that date's row index. Example: Jan 30, Jan 31, Feb 1,
        /// Feb 2 gives (Jan 31, 1) and (Feb 2, 3). The indices are inclusive ends, which the
        /// summary methods use to size their slices.
        /// </summary>
        private static IList<Tuple<DateTime, int>> ExtractMonth(IList<DateTime> times)
        {
            // An empty or null times list gives an empty list.
            if (times == null || times.Count == 0)
                return new List<Tuple<DateTime, int>>();
            IList<Tuple<DateTime, int>> result = new List<Tuple<DateTime, int>>();
            for (int i = 0; i < times.Count; ++i)
            {
                // The last row always closes the final run, even a partial month, and the
                // short-circuit keeps times[i + 1] in range.
                if (i == times.Count - 1 || times[i].Month != times[i + 1].Month)
                {
                    result.Add(new Tuple<DateTime, int>(times[i], i));
                }
            }
            return result;
        }

        /// <summary>
        /// Same boundary search as ExtractMonth, but it also carries the value from each boundary
        /// row. Unlike ExtractMonth, it returns null rather than an empty list for null, empty or
        /// mismatched inputs, and CalculateSummaryReturns checks for that null.
        /// </summary>
        private static IList<Tuple<DateTime, double, int>> ExtractMonthValue(IList<double> values, IList<DateTime> times)
        {
            if (values == null || times == null || values.Count == 0 || values.Count != times.Count)
                return null;
            IList<Tuple<DateTime, double, int>> result = new List<Tuple<DateTime, double, int>>();
            for (int i = 0; i < times.Count; ++i)
            {
                if (i == times.Count - 1 || times[i].Month != times[i + 1].Month)
                {
                    result.Add(new Tuple<DateTime, double, int>(times[i], values[i], i));
                }
            }
            return result;
        }

        /// <summary>
        /// Return earned from value1 to value2 when both are cumulative returns from a common
        /// start: (1+value2)/(1+value1) - 1. Example: 0.1 then 0.21 gives 0.11 / 1.1 = 0.1. A NaN
        /// in either input gives NaN.
        /// </summary>
        private static double CalculateIncreasePercent(double value1, double value2)
        {
            if (double.IsNaN(value1) || double.IsNaN(value2))
                return double.NaN;
            if (value1 != -1.0)
                return (value2 - value1) / (1 + value1);
            // A value1 of -1 would make the divisor zero, so 0 is returned instead.
            return 0.0;
        }

        /// <summary>
        /// Builds one summary row per month from cumulative returns. Each row holds the return over
        /// the trailing one, three, six and twelve month runs, plus the number of rows each window
        /// spans. Returns null when ExtractMonthValue rejects the inputs. Windows that would reach
        /// before the first row stay NaN with a count of 0.
        /// </summary>
        public static IList<MonthReturnSummaryItem> CalculateSummaryReturns(IList<double> returns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, int>> monthValues = ExtractMonthValue(returns, times);
            if (monthValues == null || monthValues.Count == 0)
                return null;
            IList<MonthReturnSummaryItem> result = new List<MonthReturnSummaryItem>();
            for (int i = 0; i < monthValues.Count; ++i)
            {
                double oneMonthReturn = double.NaN;
                int oneMonthCount = 0;
                double threeMonthReturn = double.NaN;
                int threeMonthCount = 0;
                double sixMonthReturn = double.NaN;
                int sixMonthCount = 0;
                double twelveMonthReturn = double.NaN;
                int twelveMonthCount = 0;

                // The first month has no earlier boundary, so its cumulative value is already the
                // return since the start, and its row count is its index plus one. Example: a
                // boundary at index 20 gives 21 rows.
                if (i == 0)
                {
                    oneMonthReturn = monthValues[i].Item2;
                    oneMonthCount = monthValues[i].Item3 + 1;
                }
                else
                {
                    // Later months chain from the previous boundary's value, and the count is the
                    // gap between indices. Example: boundaries at 20 and 41 give 21 rows.
                    oneMonthReturn = CalculateIncreasePercent(monthValues[i - 1].Item2, monthValues[i].Item2);
                    oneMonthCount = monthValues[i].Item3 - monthValues[i - 1].Item3;
                }

                // The three-month window covers months i-2 to i. At i == 2 it starts at row 0, so
                // the cumulative value is used as is. From i == 3 it chains from boundary i-3,
                // which closes the month just before the window. The six and twelve month blocks
                // below follow the same scheme with 5/6 and 11/12.
                if (i >= 2)
                {
                    if (i == 2)
                    {
                        threeMonthReturn = monthValues[i].Item2;
                        threeMonthCount = monthValues[i].Item3 + 1;
                    }
                    else
                    {
                        threeMonthReturn = CalculateIncreasePercent(monthValues[i - 3].Item2, monthValues[i].Item2);
                        threeMonthCount = monthValues[i].Item3 - monthValues[i - 3].Item3;
                    }
                }
                if (i >= 5)
                {
                    if (i == 5)
                    {
                        sixMonthReturn = monthValues[i].Item2;
                        sixMonthCount = monthValues[i].Item3 + 1;
                    }
                    else
                    {
                        sixMonthReturn = CalculateIncreasePercent(monthValues[i - 6].Item2, monthValues[i].Item2);
                        sixMonthCount = monthValues[i].Item3 - monthValues[i - 6].Item3;
                    }
                }
                if (i >= 11)
                {
                    if (i == 11)
                    {
                        twelveMonthReturn = monthValues[i].Item2;
                        twelveMonthCount = monthValues[i].Item3 + 1;
                    }
                    else
                    {
                        twelveMonthReturn = CalculateIncreasePercent(monthValues[i - 12].Item2, monthValues[i].Item2);
                        twelveMonthCount = monthValues[i].Item3 - monthValues[i - 12].Item3;
                    }
                }
                // DayIndex is the row index of the month's last row, the same index the counts are
                // measured from.
                result.Add(new MonthReturnSummaryItem
                {
                    Time = monthValues[i].Item1,
                    RecentOneMonthReturn = oneMonthReturn,
                    RecentThreeMonthReturn = threeMonthReturn,
                    RecentSixMonthReturn = sixMonthReturn,
                    RecentTwelveMonthReturn = twelveMonthReturn,
                    RecentOneMonthDayCount = oneMonthCount,
                    RecentThreeMonthDayCount = threeMonthCount,
                    RecentSixMonthDayCount = sixMonthCount,
                    RecentTwelveMonthDayCount = twelveMonthCount,
                    DayIndex = monthValues[i].Item3
                });
            }
            return result;
        }

        /// <summary>
        /// Beta is the population covariance of the two series over the population variance of the
        /// benchmark. It is NaN when an input is null, the counts differ, the benchmark holds a
        /// single value, or the benchmark variance is zero. Example: returns [1,3] and benchmark
        /// [2,6] give covariance 2 and variance 4, so beta is 0.5.
        /// </summary>
        public static double Beta(IEnumerable<double> returns, IEnumerable<double> benchmarkReturns)
        {
            double beta = double.NaN;
            double varianceBenchmark = Variance(benchmarkReturns);
            double cov = Covariance(returns, benchmarkReturns);
            // The zero check keeps the division from producing infinity when the benchmark is
            // flat.
            if (varianceBenchmark != 0 && !double.IsNaN(varianceBenchmark) && !double.IsNaN(cov))
            {
                beta = cov / varianceBenchmark;
            }
            return beta;
        }

        /// <summary>
        /// Annualized mean excess of each return over beta times its paired benchmark return,
        /// scaled by 252 periods per year. Zip pairs elements only up to the shorter sequence. A
        /// NaN beta makes every term NaN, so the result is NaN too. Example: returns [0.002,
        /// 0.004], benchmark [0.002, 0.002] and beta 1 give a mean of 0.001 and an alpha of 0.252.
        /// </summary>
        public static double Alpha(IEnumerable<double> returns, IEnumerable<double> benchmarkReturns, double beta)
        {
            return returns.Zip(benchmarkReturns, (first, second) => first - beta * second).Average() * 252;
        }

        /// <summary>
        /// Annualized volatility: the square root of the sample variance times the square root of
        /// 252. Null input or fewer than two values gives NaN.
        /// </summary>
        public static double Volatility(IEnumerable<double> returns)
        {
            double variance = Variance2(returns);
            if (double.IsNaN(variance))
            {
                return double.NaN;
            }
            // Example: a sample variance of 0.0001 gives 0.01 times about 15.87, which is about
            // 0.159.
            return Math.Pow(variance, 0.5) * Math.Pow(252, 0.5);
        }

        /// <summary>
        /// Annualized Sharpe ratio without a risk-free rate: mean return over the population
        /// standard deviation, scaled by the square root of 252. Unlike Volatility, it uses the n
        /// divisor. Null input, fewer than two values or zero variance gives NaN.
        /// </summary>
        public static double Sharpe(IEnumerable<double> returns)
        {
            double sharpe = double.NaN;
            if (returns != null && returns.Count() >= 2)
            {
                double variance = Variance(returns);
                if (!double.IsNaN(variance) && variance != 0)
                {
                    // Example: a mean of 0.001 and a standard deviation of 0.01 give 0.1 times
                    // about 15.87, which is about 1.59.
                    sharpe = returns.Average() / Math.Pow(variance, 0.5) * Math.Pow(252, 0.5);
                }
            }
            return sharpe;
        }
        /// <summary>
        /// Annualized information ratio: the Sharpe formula applied to the per-row spreads between
        /// returns and benchmark. Needs at least two rows and equal counts, otherwise NaN.
        /// </summary>
        public static double Information(IEnumerable<double> returns, IEnumerable<double> benchmarkReturns)
        {
            double information = double.NaN;
            if (returns != null && benchmarkReturns != null && returns.Count() >= 2 && returns.Count() == benchmarkReturns.Count())
            {
                // Zip is lazy, so Variance and Average each recompute the spreads from the two
                // inputs.
                IEnumerable<double> spreads = returns.Zip(benchmarkReturns, (first, second) => first - second);
                double variance = Variance(spreads);
                if (!double.IsNaN(variance) && variance != 0)
                {
                    information = spreads.Average() / Math.Pow(variance, 0.5) * Math.Pow(252, 0.5);
                }
            }
            return information;
        }

        /// <summary>
        /// Monthly rolling alpha and beta over trailing windows of one, three, six and twelve month
        /// runs. Each row is (month-end date, 1, 3, 6 and 12 month values). The returned tuple
        /// holds the alpha list as Item1 and the beta list as Item2. Null inputs or unequal counts
        /// give two empty lists.
        /// </summary>
        public static Tuple<
            IList<Tuple<DateTime, double, double, double, double>>,
            IList<Tuple<DateTime, double, double, double, double>>>
            CalculateSummaryAlphaBeta(List<double> returns, List<double> benchmarkReturns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> betaList =
                new List<Tuple<DateTime, double, double, double, double>>();
            IList<Tuple<DateTime, double, double, double, double>> alphaList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && benchmarkReturns != null && times != null
                && returns.Count == benchmarkReturns.Count && benchmarkReturns.Count == times.Count)
            {

                // A window that ends at month i and starts after month k covers rows
                // monthIndex[k].Item2 + 1 through monthIndex[i].Item2, so its length is the
                // difference of those two ends. Example: ends [20, 41, 62, 84] at i = 3 give the
                // three-month slice GetRange(21, 64), which is rows 21 to 84.
                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthBeta = double.NaN;
                    double threeMonthBeta = double.NaN;
                    double sixMonthBeta = double.NaN;
                    double twelveMonthBeta = double.NaN;
                    double oneMonthAlpha = double.NaN;
                    double threeMonthAlpha = double.NaN;
                    double sixMonthAlpha = double.NaN;
                    double twelveMonthAlpha = double.NaN;
                    // The benchmark and return slices share the same bounds, so Beta and Alpha see
                    // pairs from the same rows.
                    List<double> tmpBenchmarkReturns = (i == 0) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2);
                    List<double> tmpReturns = (i == 0) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2);
                    // A month with a single row gives a NaN beta, and that NaN makes the alpha NaN
                    // as well.
                    oneMonthBeta = Beta(tmpReturns, tmpBenchmarkReturns);
                    // Each window's alpha uses the beta of that same window.
                    oneMonthAlpha = Alpha(tmpReturns, tmpBenchmarkReturns, oneMonthBeta);
                    if (i >= 2)
                    {
                        // At i == 2 the three-month window begins at the first row. After that it
                        // starts just past boundary i-3. The six and twelve month blocks repeat
                        // this pattern at 5 and 11.
                        if (i == 2)
                        {
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1);
                            tmpReturns = returns.GetRange(0, monthIndex[i].Item2 + 1);
                        }
                        else
                        {
                            // tmpReturns and tmpBenchmarkReturns are reassigned for each wider
                            // window, so each Beta/Alpha pair has to run before the next block
                            // replaces the slices.
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2);
                            tmpReturns = returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2);
                        }
                        threeMonthBeta = Beta(tmpReturns, tmpBenchmarkReturns);
                        threeMonthAlpha = Alpha(tmpReturns, tmpBenchmarkReturns, threeMonthBeta);
                    }
                    if (i >= 5)
                    {
                        if (i == 5)
                        {
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1);
                            tmpReturns = returns.GetRange(0, monthIndex[i].Item2 + 1);
                        }
                        else
                        {
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2);
                            tmpReturns = returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2);
                        }
                        sixMonthBeta = Beta(tmpReturns, tmpBenchmarkReturns);
                        sixMonthAlpha = Alpha(tmpReturns, tmpBenchmarkReturns, sixMonthBeta);
                    }
                    if (i >= 11)
                    {
                        if (i == 11)
                        {
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1);
                            tmpReturns = returns.GetRange(0, monthIndex[i].Item2 + 1);
                        }
                        else
                        {
                            tmpBenchmarkReturns = benchmarkReturns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2);
                            tmpReturns = returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2);
                        }
                        twelveMonthBeta = Beta(tmpReturns, tmpBenchmarkReturns);
                        twelveMonthAlpha = Alpha(tmpReturns, tmpBenchmarkReturns, twelveMonthBeta);
                    }

                    betaList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthBeta, threeMonthBeta, sixMonthBeta, twelveMonthBeta));
                    alphaList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthAlpha, threeMonthAlpha, sixMonthAlpha, twelveMonthAlpha));
                }
            }
            // Alpha is placed first in the returned pair and beta second.
            return new Tuple<
            IList<Tuple<DateTime, double, double, double, double>>,
            IList<Tuple<DateTime, double, double, double, double>>>(alphaList, betaList);
        }

        /// <summary>
        /// Monthly rolling annualized volatility over the same trailing windows as
        /// CalculateSummaryAlphaBeta. A window with one row gives NaN. Null or mismatched inputs
        /// give an empty list.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
            CalculateSummaryVolatility(List<double> returns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> volatilityList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && times != null && returns.Count == times.Count)
            {
                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthVolatility = double.NaN;
                    double threeMonthVolatility = double.NaN;
                    double sixMonthVolatility = double.NaN;
                    double twelveMonthVolatility = double.NaN;

                    // The longer columns keep NaN until enough months exist. For example,
                    // twelve-month values begin at the twelfth month boundary, i == 11.
                    oneMonthVolatility = Volatility((i == 0) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeMonthVolatility = Volatility((i == 2) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        sixMonthVolatility = Volatility((i == 5) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        twelveMonthVolatility = Volatility((i == 11) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }
                    volatilityList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthVolatility, threeMonthVolatility, sixMonthVolatility, twelveMonthVolatility));
                }
            }
            return volatilityList;
        }

        /// <summary>
        /// Monthly rolling Sharpe ratio over the shared trailing windows, sliced from returns
        /// alone. A window needs at least two rows to produce a value.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
            CalculateSummarySharpe(List<double> returns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> sharpeList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && times != null && returns.Count == times.Count)
            {
                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthSharpe = double.NaN;
                    double threeMonthSharpe = double.NaN;
                    double sixMonthSharpe = double.NaN;
                    double twelveMonthSharpe = double.NaN;

                    // Each month's run has at least one row, so GetRange never receives a negative
                    // count here.
                    oneMonthSharpe = Sharpe((i == 0) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeMonthSharpe = Sharpe((i == 2) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        sixMonthSharpe = Sharpe((i == 5) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        twelveMonthSharpe = Sharpe((i == 11) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }
                    sharpeList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthSharpe, threeMonthSharpe, sixMonthSharpe, twelveMonthSharpe));
                }
            }
            return sharpeList;
        }

        /// <summary>
        /// Monthly rolling information ratio. The returns and benchmark slices in each call use
        /// identical bounds, so the spreads pair rows from the same dates.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
            CalculateSummaryInformation(List<double> returns, List<double> benchmarkReturns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> informationList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && benchmarkReturns != null && times != null
                && returns.Count == benchmarkReturns.Count && benchmarkReturns.Count == times.Count)
            {

                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthInformation = double.NaN;
                    double threeMonthInformation = double.NaN;
                    double sixMonthInformation = double.NaN;
                    double twelveMonthInformation = double.NaN;
                    // Null inputs or unequal counts skip the loop and leave the list empty.
                    oneMonthInformation = Information((i == 0) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2),
                         (i == 0) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeMonthInformation = Information((i == 2) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2),
                        (i == 2) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        sixMonthInformation = Information((i == 5) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2),
                        (i == 5) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        twelveMonthInformation = Information((i == 11) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2),
                        (i == 11) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }

                    informationList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthInformation, threeMonthInformation, sixMonthInformation, twelveMonthInformation));
                }
            }
            return informationList;
        }
        /// <summary>
        /// Population variance of the per-row differences values1 - values2. Gives NaN for null
        /// inputs or unequal counts, and through Variance for fewer than two rows. Example: [3,5]
        /// against [1,1] gives spreads [2,4] and a variance of 1.
        /// </summary>
        public static double SpreadsVariance(IEnumerable<double> values1, IEnumerable<double> values2)
        {
            if (values1 != null && values2 != null && values1.Count() == values2.Count())
            {
                IEnumerable<double> spreads = values1.Zip(values2, (first, second) => first - second);
                return Variance(spreads);
            }
            return double.NaN;
        }

        /// <summary>
        /// Monthly rolling spread variance over the shared trailing windows, with the same input
        /// checks and empty-list result as the other summaries.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
            CalculateSummaryReturnSpreadsVariance(List<double> returns, List<double> benchmarkReturns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> RSVarianceList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && benchmarkReturns != null && times != null
                && returns.Count == benchmarkReturns.Count && benchmarkReturns.Count == times.Count)
            {

                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthSpread = double.NaN;
                    double threeMonthSpread = double.NaN;
                    double sixMonthSpread = double.NaN;
                    double twelveMonthSpread = double.NaN;
                    oneMonthSpread = SpreadsVariance((i == 0) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2),
                         (i == 0) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeMonthSpread = SpreadsVariance((i == 2) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2),
                        (i == 2) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        sixMonthSpread = SpreadsVariance((i == 5) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2),
                        (i == 5) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        twelveMonthSpread = SpreadsVariance((i == 11) ? returns.GetRange(0, monthIndex[i].Item2 + 1) :
                        returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2),
                        (i == 11) ? benchmarkReturns.GetRange(0, monthIndex[i].Item2 + 1) :
                        benchmarkReturns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }

                    RSVarianceList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthSpread, threeMonthSpread, sixMonthSpread, twelveMonthSpread));
                }
            }
            return RSVarianceList;
        }
        /// <summary>
        /// Maximum drawdown over a series of FundData rows, returned as a fraction at or below
        /// zero. The first row contributes its own loss relative to the equity before it, Pnl /
        /// (DynamicEquity - Pnl), while later rows compare DynamicEquity with the running peak.
        /// Example: a first row with Pnl -5 and equity 95 gives -5/100 = -0.05, and equities 100,
        /// 120, 90 give 90/120 - 1 = -0.25. An empty sequence returns 0.
        /// </summary>
        public static double CalculateMaxDrowdown(IEnumerable<FundData> portfolioValues)
        {
            int index = 0;
            double maxDrawdown = 0.0;
            double maxValue = 0.0;
            //基于每日动态权益计算最大回撤
            foreach (FundData portfolioValue in portfolioValues)
            {
                if (index == 0)
                {
                    // Math.Min turns a gain on the first row into 0.
                    maxDrawdown = Math.Min(0.0, portfolioValue.Pnl / (portfolioValue.DynamicEquity - portfolioValue.Pnl));
                    maxValue = portfolioValue.DynamicEquity;
                }
                else
                {
                    // The running peak starts from the first row's equity. A zero peak skips
                    // the ratio, which avoids dividing by zero.
                    maxValue = Math.Max(maxValue, portfolioValue.DynamicEquity);
                    if (maxValue != 0.0)
                    {
                        maxDrawdown = Math.Min(maxDrawdown, portfolioValue.DynamicEquity / maxValue - 1);
                    }
                }
                index++;
            }
            // The final Math.Min keeps the result at or below zero.
            return Math.Min(maxDrawdown, 0.0);
        }

        /// <summary>
        /// Monthly rolling maximum drawdown over the shared trailing windows. Each slice restarts
        /// its peak at its own first row, so peaks from before the window do not count.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
           CalculateSummaryMaxDrowdown(List<FundData> funds, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> maxDrawdownList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (funds != null && times != null && funds.Count == times.Count)
            {
                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneMonthMaxDrowdown = double.NaN;
                    double threeMonthMaxDrowdown = double.NaN;
                    double sixMonthMaxDrowdown = double.NaN;
                    double twelveMonthMaxDrowdown = double.NaN;
                    // For a single-row slice, only the first-row Pnl term contributes.
                    oneMonthMaxDrowdown = CalculateMaxDrowdown((i == 0) ? funds.GetRange(0, monthIndex[i].Item2 + 1) :
                        funds.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeMonthMaxDrowdown = CalculateMaxDrowdown((i == 2) ? funds.GetRange(0, monthIndex[i].Item2 + 1) :
                        funds.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        sixMonthMaxDrowdown = CalculateMaxDrowdown((i == 5) ? funds.GetRange(0, monthIndex[i].Item2 + 1) :
                        funds.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        twelveMonthMaxDrowdown = CalculateMaxDrowdown((i == 11) ? funds.GetRange(0, monthIndex[i].Item2 + 1) :
                        funds.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }
                    maxDrawdownList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneMonthMaxDrowdown, threeMonthMaxDrowdown, sixMonthMaxDrowdown, twelveMonthMaxDrowdown));
                }
            }
            return maxDrawdownList;
        }

        /// <summary>
        /// days matters only through the zero check in the body.
        /// </summary>
        private static double AnnualizedReturn(double value, int days)
        {
            if (!double.IsNaN(value) && days != 0)
            {
                // Scales by 252 and uses days only to reject an empty count. For example, an
                // average of 0.001 gives 0.252.
                return value * 252;
            }
            return double.NaN;
        }

        /// <summary>
        /// Annualizes the mean of values by 252. Average throws InvalidOperationException on an
        /// empty list, but the slices passed below always hold at least one row.
        /// </summary>
        private static double AnnualizedAverage(IList<double> values)
        {
            return AnnualizedReturn(values.Average(), values.Count);
        }

        /// <summary>
        /// Monthly rolling annualized mean return. The four locals hold, in order, the one, three,
        /// six and twelve month-run windows used by the other summaries, and null or mismatched
        /// inputs give an empty list.
        /// </summary>
        public static IList<Tuple<DateTime, double, double, double, double>>
            CalculateSummaryAverage(List<double> returns, IList<DateTime> times)
        {
            IList<Tuple<DateTime, double, double, double, double>> averageList =
                new List<Tuple<DateTime, double, double, double, double>>();
            if (returns != null && times != null && returns.Count == times.Count)
            {
                IList<Tuple<DateTime, int>> monthIndex = ExtractMonth(times);
                for (int i = 0; i < monthIndex.Count; ++i)
                {
                    double oneYearAnnualizedReturn = double.NaN;
                    double threeYearAnnualizedReturn = double.NaN;
                    double fiveYearAnnualizedReturn = double.NaN;
                    double eightYearAnnualizedReturn = double.NaN;

                    // Example: a month of 21 rows that averages 0.0005 gives 0.0005 × 252 = 0.126.
                    oneYearAnnualizedReturn = (i == 0) ? AnnualizedAverage(returns.GetRange(0, monthIndex[i].Item2 + 1)) :
                        AnnualizedAverage(returns.GetRange(monthIndex[i - 1].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 1].Item2));
                    if (i >= 2)
                    {
                        threeYearAnnualizedReturn = (i == 2) ? AnnualizedAverage(returns.GetRange(0, monthIndex[i].Item2 + 1)) :
                        AnnualizedAverage(returns.GetRange(monthIndex[i - 3].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 3].Item2));
                    }
                    if (i >= 5)
                    {
                        fiveYearAnnualizedReturn = (i == 5) ? AnnualizedAverage(returns.GetRange(0, monthIndex[i].Item2 + 1)) :
                       AnnualizedAverage(returns.GetRange(monthIndex[i - 6].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 6].Item2));
                    }
                    if (i >= 11)
                    {
                        eightYearAnnualizedReturn = (i == 11) ? AnnualizedAverage(returns.GetRange(0, monthIndex[i].Item2 + 1)) :
                       AnnualizedAverage(returns.GetRange(monthIndex[i - 12].Item2 + 1, monthIndex[i].Item2 - monthIndex[i - 12].Item2));
                    }
                    averageList.Add(new Tuple<DateTime, double, double, double, double>(monthIndex[i].Item1, oneYearAnnualizedReturn, threeYearAnnualizedReturn, fiveYearAnnualizedReturn, eightYearAnnualizedReturn));
                }
            }
            return averageList;
        }
    }
}
