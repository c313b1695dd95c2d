/*
 * Signal that carries a received NotificationBase; unlike the device signals, Notification has a
 * public setter and can be replaced.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.Signals
{
    public class PushReceivedSignal : BaseSignal
    {
        public PushReceivedSignal(NotificationBase notification)
        {
            Notification = notification;
        }

        public NotificationBase Notification { get; set; }
    }
}
