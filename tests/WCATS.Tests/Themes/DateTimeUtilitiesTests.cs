/*
 * Checks two date helpers: IsSameDate compares calendar days only and treats any missing date as
 * unequal, and GetContextNow returns the current time stamped with the requested kind.
 */
using DordeRo;

namespace WCATS.Tests.Themes;

public class DateTimeUtilitiesTests
{
    [Fact]
    public void SameDateIgnoresTheTimeAndIsFalseWhenADateIsMissing()
    {
        Assert.True(DateTimeUtilities.IsSameDate(new DateTime(2024, 5, 6, 0, 0, 1), new DateTime(2024, 5, 6, 23, 59, 59)));
        Assert.False(DateTimeUtilities.IsSameDate(new DateTime(2024, 5, 6, 23, 59, 59), new DateTime(2024, 5, 7)));
        // Two nulls do not count as the same date, so a caller cannot treat "both missing" as a
        // match.
        Assert.False(DateTimeUtilities.IsSameDate(null, null));
        Assert.False(DateTimeUtilities.IsSameDate(DateTime.Today, null));
    }

    [Fact]
    public void ContextNowHasTheKindAskedFor()
    {
        Assert.Equal(DateTimeKind.Utc, DateTimeUtilities.GetContextNow(DateTimeKind.Utc).Kind);
        Assert.Equal(DateTimeKind.Local, DateTimeUtilities.GetContextNow(DateTimeKind.Local).Kind);
        var unspecified = DateTimeUtilities.GetContextNow(DateTimeKind.Unspecified);
        Assert.Equal(DateTimeKind.Unspecified, unspecified.Kind);
        // Only the Unspecified result is also compared with the local clock, with a one-minute
        // margin for a slow run.
        Assert.True((DateTime.Now - unspecified).Duration() < TimeSpan.FromMinutes(1));
    }
}
