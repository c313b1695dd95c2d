/*
 * Turns values into escaped form-field text and converts date strings between the app's
 * day-month-year and the server's year-month-day layouts.
 */
using System;
using System.Globalization;

namespace Parents.SoldeDex.Communication.Extensions
{
    public static class StringExtension
    {
        private const string AppDateFormat = "dd-MM-yyyy";
        private const string ServerDateFormat = "yyyy-MM-dd";

        public static string ToContent(this object item)
        {
            // Null becomes an empty string before escaping, so a null field is sent as an empty
            // value; "a b&c" becomes "a%20b%26c".
            var content = item?.ToString() ?? string.Empty;

            return Uri.EscapeDataString(content);
        }

        public static string ToServerDateContent(this string item)
        {
            if (string.IsNullOrEmpty(item))
                return null;

            // ParseExact throws FormatException unless the text matches dd-MM-yyyy exactly; a
            // match is rewritten in yyyy-MM-dd order and then escaped.
            item = DateTime.ParseExact(item, AppDateFormat, CultureInfo.InvariantCulture).ToString(ServerDateFormat, CultureInfo.InvariantCulture);
            
            return Uri.EscapeDataString(item);
        }

        public static string ToAppDateContent(this string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
                return null;

            // The reverse conversion; its result is not escaped.
            dateString = DateTime.ParseExact(dateString, ServerDateFormat,CultureInfo.InvariantCulture).ToString(AppDateFormat, CultureInfo.InvariantCulture);
            return dateString;
        }

        public static bool IsValidUri(this string uri)
        {
            return Uri.IsWellFormedUriString(uri, UriKind.Absolute);
        }
    }
}
