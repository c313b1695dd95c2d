using SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces;
using SelviLia.Framework.Mobile.Push.Models;
using Android.OS;

namespace SelviLia.Framework.Mobile.Push.DroidGcm
{
    /// <summary>
    /// Fallback parser, used when no IPushParser is registered in the service container.
    /// </summary>
    class DefaultPushParser: IPushParser
    {
        public NotificationBase Parse(Bundle data)
        {
            var message = data.GetString("message");
            var notification = new NotificationBase() {Text = message};
            foreach (var key in data.KeySet())
            {
                // Every key is copied as a string, including "message", so Text also appears in
                // AdditionalParameters.
                notification.AdditionalParameters[key] = data.Get(key)?.ToString();
            }
            return notification;
        }
    }
}
