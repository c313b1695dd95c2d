/*
 * Shows push message text to the user; the bundle may be null.
 */
using Android.OS;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces
{

    public interface IVisualNotificationManager
    {
         void ShowNotification(string text, Bundle notificationData);
    }
}
