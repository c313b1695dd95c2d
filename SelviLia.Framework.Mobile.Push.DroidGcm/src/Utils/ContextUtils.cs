using Android.Content;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Utils
{
    public static class ContextUtils
    {
        /// <summary>
        /// Returns the app's label, also when it is a string resource.
        /// </summary>
        public static string GetAppName(this Context context)
        {
            return context.ApplicationInfo.LoadLabel(context.PackageManager);
        }
    }
}
