using System;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy.PythonBackTest;

namespace WCATS.Tests.BackTest
{
    // The candle manager (MDManageCommand): the minute bars of a row start where the row's own
    // mode says, local first (its gaps, or 2015 when empty) or the API's three years.
    public class CandlesDownloadTests
    {
        [Fact]
        public void MinuteBarsStartFromTheRowsOwnMode()
        {
            var downloader = new CandlesDownloader(CCatsMDManager.PeriodType.ePeriodMin1);
            var local = new CandleSummaryInfo { IsAPI = false, FirstDate = new DateTime(2019, 5, 6), LastDate = new DateTime(2020, 1, 2) };
            Assert.Equal("20190506", downloader.GetStartDate(local));
            Assert.Equal("20150101", downloader.GetStartDate(new CandleSummaryInfo { IsAPI = false }));
            Assert.Equal(DateTime.Today.AddYears(-3).AddMonths(1).ToString("yyyyMMdd"), downloader.GetStartDate(new CandleSummaryInfo { IsAPI = true }));
        }
    }
}
