/*
 * Turns the data bundle of a push message into a NotificationBase.
 */
using SelviLia.Framework.Mobile.Push.Models;
using Android.OS;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces
{
    public interface IPushParser
    {
        NotificationBase Parse(Bundle data);
    }
}
