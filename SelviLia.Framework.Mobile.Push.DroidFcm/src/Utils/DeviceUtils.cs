/*
 * Builds a DeviceInfo for this Android device, identified by its secure Android ID, with an
 * optional push token as the raw registration ID.
 */
using Android.Provider;
using SelviLia.Framework.Mobile.Push.Models;
using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Utils
{
    public static class DeviceUtils
    {
        public static DeviceInfo GetDevice(string token = null)
        {
            var androidId = Settings.Secure.GetString(Forms.Context.ContentResolver, Settings.Secure.AndroidId);
            return new DeviceInfo {Id = androidId, Platform = TargetPlatform.Android, RawRegistrationId = token};
        }
    }
}
