using System.Globalization;

namespace Parents.SoldeDex.Communication.Extensions
{
    public static class CultureExtension
    {
        /// <summary>
        /// Appends the device language as the culture field, after the separator. Form bodies
        /// already end in '&amp;' and pass none; a query passes "&amp;".
        /// </summary>
        public static string AddCultureToContent(this string content, string separator = "")
        {
            return $"{content}{separator}culture={CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToContent()}";
        }
    }
}
