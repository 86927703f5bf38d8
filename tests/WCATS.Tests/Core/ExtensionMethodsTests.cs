/*
 * Checks the string conversion extensions: each one gives the parsed value or the fallback, which
 * is -1 unless another is passed. Double and decimal parsing follows the current culture.
 */
using System;
using System.Globalization;
using WCATSWPF;

namespace WCATS.Tests.Core
{
    public class ExtensionMethodsTests
    {
        [Fact]
        public void ServerNumbersParseOrFallBackToTheDefault()
        {
            Assert.Equal(1200, "1200".ToInt());
            // A fraction is not truncated to an int. A value past int range falls back to the
            // default, while ToLong accepts it, and "1" is not read as true.
            Assert.Equal(-1, "12.5".ToInt());
            Assert.Equal(0, ((string)null).ToInt(0));
            Assert.Equal(-1, "99999999999".ToInt());
            Assert.Equal(99999999999L, "99999999999".ToLong());
            Assert.Equal(-1, "".ToDouble());
            Assert.Equal(double.NaN, "abc".ToDouble(double.NaN));
            Assert.Equal(-1m, "1e3x".ToDecimal());
            Assert.True("true".ToBoolean());
            Assert.False("1".ToBoolean());
        }

        [Fact]
        public void DoubleConversionsFollowTheCurrentCulture()
        {
            // The culture is switched to invariant and restored in finally, so "10.25" parses the
            // same on any machine and later tests keep their culture.
            var saved = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal(10.25, "10.25".ToDouble());
                Assert.Equal(10.25m, "10.25".ToDecimal());
                // GetPrecision counts decimal places: 2 for 10.25, and 0 for both a whole number
                // and NaN.
                Assert.Equal(2, 10.25.GetPrecision());
                Assert.Equal(0, 100.0.GetPrecision());
                Assert.Equal(5, 0.00001.GetPrecision());
                Assert.Equal(0, double.NaN.GetPrecision());
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void ToDateTimeReadsTheExactFormatElseGivesTheDefault()
        {
            var def = new DateTime(2000, 1, 1);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), "20240305093000".ToDateTime("yyyyMMddHHmmss", def));
            Assert.Equal(def, "2024-03-05".ToDateTime("yyyyMMdd", def));
            Assert.Equal(def, ((string)null).ToDateTime("yyyyMMdd", def));
        }
    }
}
