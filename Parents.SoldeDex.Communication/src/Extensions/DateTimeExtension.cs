/*
 * Formats a DateTime as two-digit day, two-digit month and four-digit year joined by hyphens,
 * under the invariant culture; the server variant also percent-escapes the text, which leaves
 * digits and hyphens unchanged.
 */
using System;
using System.Globalization;

namespace Parents.SoldeDex.Communication.Extensions
{
    public static class DateTimeExtension
    {
        private const string AppDateFormat = "dd-MM-yyyy";
        private const string ServerDateFormat = "dd-MM-yyyy";

        public static string ToServerDateContent(this DateTime dateTime)
        {
            return Uri.EscapeDataString(dateTime.ToString(ServerDateFormat, CultureInfo.InvariantCulture));
        }

        public static string ToAppDateContent(this DateTime dateTime)
        {
            return dateTime.ToString(AppDateFormat, CultureInfo.InvariantCulture);
        }
    }
}
