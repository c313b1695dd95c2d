using Android.Content;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Utils
{
    public static class ContextUtils
    {
        /// <summary>
        /// Returns the non-localized label; this throws when the app label is a string resource.
        /// </summary>
        public static string GetAppName(this Context context)
        {
            return context.ApplicationInfo.NonLocalizedLabel.ToString();
        }
    }
}
