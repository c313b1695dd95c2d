using System;
using System.Globalization;

namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// Time ranges as the server writes them, "HH:mm - HH:mm".
    /// </summary>
    public static class TimeRangeExtensions
    {
        /// <summary>
        /// Whether two ranges share some time; ranges that only touch do not.
        /// </summary>
        public static bool CheckIntersectionTimeRanges(this string timeRange, string otherTimeRange)
        {
            var (start, end) = Parse(timeRange);
            var (otherStart, otherEnd) = Parse(otherTimeRange);
            return start < otherEnd && otherStart < end;
        }

        private static (TimeSpan, TimeSpan) Parse(string timeRange)
        {
            var parts = timeRange.Split('-');
            return (TimeSpan.Parse(parts[0].Trim(), CultureInfo.InvariantCulture), TimeSpan.Parse(parts[1].Trim(), CultureInfo.InvariantCulture));
        }
    }
}
