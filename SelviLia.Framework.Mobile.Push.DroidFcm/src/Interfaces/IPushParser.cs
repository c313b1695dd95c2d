/*
 * Contract for turning a Firebase message or an Intent bundle into a NotificationBase.
 */
using Android.OS;
using Firebase.Messaging;
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Interfaces
{
    public interface IPushParser
    {
        NotificationBase Parse(RemoteMessage data);
        NotificationBase Parse(Bundle data);
    }
}
