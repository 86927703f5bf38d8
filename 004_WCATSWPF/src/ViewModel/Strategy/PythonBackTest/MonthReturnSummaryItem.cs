/*
 * A plain data record with no logic of its own: for one Time it carries trailing one-, three-,
 * six- and twelve-month returns, each paired with a day count, plus a DayIndex.
 */
using System;
using System.Reflection.PortableExecutable;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class MonthReturnSummaryItem
    {
        public DateTime Time { get; set; }

        public double RecentOneMonthReturn { get; set; }
        public int RecentOneMonthDayCount { get; set; }

        public double RecentThreeMonthReturn { get; set; }
        public int RecentThreeMonthDayCount { get; set; }

        public double RecentSixMonthReturn { get; set; }
        public int RecentSixMonthDayCount { get; set; }

        public double RecentTwelveMonthReturn { get; set; }
        public int RecentTwelveMonthDayCount { get; set; }

        public int DayIndex { get; set; }
    }
}
