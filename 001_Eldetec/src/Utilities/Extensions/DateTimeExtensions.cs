/*
 * Formats dates for display in the current culture and converts them. ToWeekOfYear counts ISO 8601
 * weeks, which start on Monday, so the last days of December can fall in week 1.
 */
using System.Globalization;
using Eldetec.Resources.Strings;

namespace Eldetec.Utilities.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// "until Tue, Mar 5".
    /// </summary>
    public static string TotUntilDay(this DateTime date)
    {
        return $"{Strings.until} {date:ddd, MMM d}";
    }

    /// <summary>
    /// "Mar 5, 2:00 PM - Mar 6, 9:30 AM".
    /// </summary>
    public static string ToStartAndEndDayTime(this DateTime start, DateTime end)
    {
        return $"{start:MMM d, h:mm tt} - {end:MMM d, h:mm tt}";
    }

    public static DateTime ToUtc(this DateTime date)
    {
        // An Unspecified date is treated as local time.
        return date.ToUniversalTime();
    }

    public static int ToWeekOfYear(this DateTime date)
    {
        return ISOWeek.GetWeekOfYear(date);
    }
}
