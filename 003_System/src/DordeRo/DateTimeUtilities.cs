/*
 * Gives the current time in a requested DateTimeKind, and compares two nullable dates by calendar
 * day only, ignoring the time of day.
 */
using System;
using System.Windows;

namespace DordeRo
{
    internal static class DateTimeUtilities
    {

        public static DateTime GetContextNow(DateTimeKind kind)
        {
            switch (kind)
            {
                case DateTimeKind.Unspecified:
                    // Unspecified uses local clock time with the Local kind removed, so the result
                    // carries no time zone tag.
                    return DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
                case DateTimeKind.Utc:
                    return DateTime.UtcNow;
                default:
                    return DateTime.Now;
            }
        }
        public static bool IsSameDate(DateTime? date1, DateTime? date2)
        {
            // A null on either side gives false, so two nulls never count as the same date.
            if (!date1.HasValue || !date2.HasValue)
            {
                return false;
            }

            return date1.Value.Date == date2.Value.Date;
        }
    }
}
