using System;
using System.Globalization;

namespace Parents.SoldeDex.Extensions
{
    /// <summary>
    /// Dates as the server takes them (yyyy-MM-dd) and as the app shows them (dd-MM-yyyy).
    /// </summary>
    public static class DateTimeExtensions
    {
        private const string ServerFormat = "yyyy-MM-dd";
        private const string AppFormat = "dd-MM-yyyy";

        public static string ToServerString(this DateTime date)
        {
            return date.ToString(ServerFormat, CultureInfo.InvariantCulture);
        }

        public static string ToAppString(this DateTime date)
        {
            return date.ToString(AppFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads an app-format date; text that is no such date gives today.
        /// </summary>
        public static DateTime ToDateTime(this string date)
        {
            return DateTime.TryParseExact(date, AppFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result)
                ? result
                : DateTime.Today;
        }
    }
}
