using System.Globalization;

namespace SelviLia.Framework.Mobile.Native.Droid
{
    /// <summary>
    /// Android side of SelviLia.Framework.Mobile.Native.
    /// </summary>
    public static class Native
    {
        /// <summary>
        /// Call once at startup, before the app initialises its texts: TranslateExtension reads
        /// the current UI culture, and on Android that culture has to be taken from the device
        /// locale.
        /// </summary>
        public static void Init()
        {
            var culture = new CultureInfo(Java.Util.Locale.Default.ToLanguageTag());

            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
