using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATS.Tests.BackTest
{
    // The backtest result pages (ResultViewModel): the fields of the result files are parsed by
    // ParseUtils, and the summary figures are computed by CalculateUtils from the cumulative
    // returns, the daily returns and the fund curve.
    public class BackTestResultTests
    {
        private static readonly IList<DateTime> Times = new List<DateTime>
        {
            new DateTime(2020, 1, 2), new DateTime(2020, 1, 3),
            new DateTime(2020, 2, 3), new DateTime(2020, 2, 4),
            new DateTime(2020, 3, 2)
        };

        [Fact]
        public void MonthlySummaryAndDailyReturnsComeFromTheCumulativeReturns()
        {
            var cumulative = new List<double> { 0.01, 0.05, 0.05, 0.155, 0.155 };

            var daily = CalculateUtils.PeriodReturnToDailyReturn(cumulative);
            Assert.Equal(new[] { 0.01, 0.04 / 1.01, 0.0, 0.1, 0.0 }, daily, new RoundedComparer());

            var months = CalculateUtils.CalculateSummaryReturns(cumulative, Times);
            Assert.Equal(3, months.Count);
            // the first month counts from the start; later months compound away the month before
            Assert.Equal(0.05, months[0].RecentOneMonthReturn, 10);
            Assert.Equal(2, months[0].RecentOneMonthDayCount);
            Assert.Equal(0.1, months[1].RecentOneMonthReturn, 10);
            Assert.Equal(0.0, months[2].RecentOneMonthReturn, 10);
            Assert.Equal(1, months[2].RecentOneMonthDayCount);
            // the three-month window is filled from the third month on, the longer ones not yet
            Assert.True(double.IsNaN(months[1].RecentThreeMonthReturn));
            Assert.Equal(0.155, months[2].RecentThreeMonthReturn, 10);
            Assert.Equal(5, months[2].RecentThreeMonthDayCount);
            Assert.True(double.IsNaN(months[2].RecentSixMonthReturn));

            // returns and times that do not line up give no summary
            Assert.Null(CalculateUtils.CalculateSummaryReturns(cumulative.Take(4).ToList(), Times));
        }

        [Fact]
        public void RiskFiguresAndTheirGuards()
        {
            var bench = new List<double> { 0.01, -0.02, 0.03, 0.0 };
            var twice = bench.Select(x => 2 * x).ToList();
            Assert.Equal(2.0, CalculateUtils.Beta(twice, bench), 10);
            // a flat benchmark, constant returns or series of other lengths give no figure
            Assert.True(double.IsNaN(CalculateUtils.Beta(twice, new List<double> { 0.01, 0.01, 0.01, 0.01 })));
            Assert.True(double.IsNaN(CalculateUtils.Sharpe(new List<double> { 0.01, 0.01, 0.01 })));
            Assert.True(double.IsNaN(CalculateUtils.Covariance(twice, bench.Take(3))));
            Assert.True(double.IsNaN(CalculateUtils.Volatility(new List<double> { 0.01 })));

            // drawdown from the running peak: 120 then 90 is a quarter down; a first-day loss counts
            var funds = new List<FundData>
            {
                new FundData { DynamicEquity = 95, Pnl = -5 },
                new FundData { DynamicEquity = 120, Pnl = 20 },
                new FundData { DynamicEquity = 90, Pnl = -10 },
                new FundData { DynamicEquity = 100, Pnl = 0 }
            };
            Assert.Equal(-0.25, CalculateUtils.CalculateMaxDrowdown(funds), 10);
            Assert.Equal(-0.05, CalculateUtils.CalculateMaxDrowdown(funds.Take(1)), 10);
            Assert.Equal(0.0, CalculateUtils.CalculateMaxDrowdown(new[] { new FundData { DynamicEquity = 105, Pnl = 5 }, new FundData { DynamicEquity = 110, Pnl = 5 } }));
        }

        [Fact]
        public void SummariesOfEmptySeriesPeakFromTheFirstRowAndAnnualizedAverage()
        {
            // empty returns and times give empty summaries, not a crash
            Assert.Empty(CalculateUtils.CalculateSummarySharpe(new List<double>(), new List<DateTime>()));
            Assert.Empty(CalculateUtils.CalculateSummaryMaxDrowdown(new List<FundData>(), new List<DateTime>()));

            // the first row is the running peak: 120 then 90 is a quarter down
            var funds = new[] { new FundData { DynamicEquity = 120, Pnl = 0 }, new FundData { DynamicEquity = 90, Pnl = -30 } };
            Assert.Equal(-0.25, CalculateUtils.CalculateMaxDrowdown(funds), 10);

            // the average daily return is annualized over 252 days: 0.001 a day is 0.252 a year
            var average = CalculateUtils.CalculateSummaryAverage(new List<double> { 0.001, 0.001 }, Times.Take(2).ToList());
            Assert.Equal(0.252, average[0].Item2, 10);
        }

        [Fact]
        public void ResultFileFieldsAreParsed()
        {
            Assert.Equal("600000.SH", ParseUtils.ParseEquity_Symbol("Equity(1 [600000.SH])"));
            Assert.Equal(string.Empty, ParseUtils.ParseEquity_Symbol("600000.SH"));
            Assert.Equal(new DateTime(2020, 1, 2, 10, 30, 0), ParseUtils.ParseTimestamp("Timestamp('2020-01-02 10:30:00+0000', tz='UTC')"));
            Assert.Equal(DateTime.MinValue, ParseUtils.ParseTimestamp("2020-01-02 10:30:00"));
            Assert.Equal("abc", ParseUtils.ExtractSingleQuote("'abc'"));
            Assert.Equal("'abc", ParseUtils.ExtractSingleQuote("'abc"));
            // the time column of the result file is UTC, on the 24-hour clock
            Assert.Equal(TimeZoneInfo.ConvertTimeFromUtc(new DateTime(2020, 1, 2, 14, 30, 0), TimeZoneInfo.Local),
                "2020-01-02 14:30:00+00:00".ParseDateTime());
        }

        private class RoundedComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-9; }
            public int GetHashCode(double obj) { return 0; }
        }
    }
}
