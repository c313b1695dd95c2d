/*
 * Holds shared format strings and image file names.
 */
namespace Parents.SoldeDex.Communication.Helpers
{
    public static class Constants
    {
        public static class StringFormats
        {
            /// <summary>
            /// Used with string.Format, 12.5 gives "€ 12.50"; the decimal separator follows the
            /// formatting culture.
            /// </summary>
            public const string AmountFormat = "€ {0:0.00}";
        }

        public static class Filenames
        {
            public const string InfoIcon = "ic_info.png";
            public const string DownloadAltIcon = "ic_download_alt.png";
        }

        public static class DateTimeFormats
        {
            /// <summary>
            /// The brace-wrapped forms are composite format strings for bindings or string.Format,
            /// the bare forms for ToString and ParseExact; MMMM writes the full month name of the
            /// culture used.
            /// </summary>
            public const string DayMonthYearXamlFormat = "{0:dd-MM-yyyy}";
            public const string DayMonthYearFormat = "dd-MM-yyyy";
            public const string DayMonthStringYearXamlFormat = "{0:dd MMMM yyyy}";
            public const string DayMonthStringYearFormat = "dd MMMM yyyy";
            public const string YearMonthDayXamlFormat = "{0:yyyy-MM-dd}";
            public const string YearMonthDayFormat = "yyyy-MM-dd";
        }
    }
}
