/*
 * Checks WHelper's symbol and time helpers. Bare six-digit codes gain the exchange their digits
 * belong to, and full symbols split at the dot and are sorted by board. Server date and time
 * integers become DateTime values, and GetMD5Hash gives lowercase hex.
 */
using System;
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    public class WHelperSymbolTests
    {
        [Fact]
        public void CodesGetTheExchangeTheirNumberBelongsTo()
        {
            Assert.Equal("600000.SH", WHelper.AppendExchange("600000"));
            Assert.Equal("510300.SH", WHelper.AppendExchange("510300"));
            // Codes starting with 1 go to either exchange (113050 to SH, 159915 to SZ), so more
            // than the first digit decides.
            Assert.Equal("113050.SH", WHelper.AppendExchange("113050"));
            Assert.Equal("000001.SZ", WHelper.AppendExchange("000001"));
            Assert.Equal("159915.SZ", WHelper.AppendExchange("159915"));
            Assert.Equal("300750.SZ", WHelper.AppendExchange("300750"));
            Assert.Equal("830799.BJ", WHelper.AppendExchange("830799"));
            Assert.Equal("920002.BJ", WHelper.AppendExchange("920002"));
            Assert.Equal("000300.SH", WHelper.AppendExchange("000300.SH"));
            // A five-digit code throws unless both flags are false, in which case it comes back
            // unchanged.
            Assert.Throws<ArgumentException>(() => WHelper.AppendExchange("00700"));
            Assert.Equal("00700", WHelper.AppendExchange("00700", false, false));
        }

        [Fact]
        public void FullSymbolsSplitAndClassify()
        {
            Assert.Equal("IF2403", WHelper.RipExchange("IF2403.CFFEX"));
            Assert.Equal("CFFEX", WHelper.ExtractExchange("IF2403.CFFEX"));
            Assert.Equal("", WHelper.RipExchange(null));
            Assert.True(WHelper.IsKCBSymbol("688981.SH"));
            Assert.False(WHelper.IsKCBSymbol("688981.SZ"));
            // A 688 code on SH counts as a KCB symbol but not as an SH stock symbol.
            Assert.False(WHelper.IsSHStockSymbol("688981.SH"));
            Assert.True(WHelper.IsSHStockOrFundSymbol("510300.SH"));
            Assert.True(WHelper.IsCYBSymbol("301001.SZ"));
            Assert.True(WHelper.IsBJSymbol("830799.BJ"));
            Assert.True(WHelper.IsSHIndexSymbol("000001.SH"));
            Assert.False(WHelper.IsSHIndexSymbol("000001.SZ"));
        }

        [Fact]
        public void ServerTimesBecomeDates()
        {
            // Dates are yyyyMMdd integers and times are HHmmss integers, so 93015 is 09:30:15.
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 15), WHelper.IntToDatetime(20240305, 93015));
            Assert.Equal(new DateTime(2024, 3, 5), WHelper.IntToDate(20240305));
            Assert.Equal(DateTime.MinValue, WHelper.IntToDate(0));
            // The millisecond form is HHmmssfff on today's date. 256000000 reads as hour 25, so
            // MinValue comes back.
            Assert.Equal(DateTime.Today.Add(new TimeSpan(0, 9, 30, 15, 123)), WHelper.IntMsToDateTime(93015123));
            Assert.Equal(DateTime.MinValue, WHelper.IntMsToDateTime(256000000));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WHelper.GetMD5Hash(System.Text.Encoding.ASCII.GetBytes("abc")));
        }
    }
}
