/*
 * Receives push messages and parses them. Each one is either signalled to the running app at once
 * or has its data stored in the notification, so that the app can signal it when opened from
 * there.
 */
using Android.App;
using Android.Gms.Gcm;
using Android.OS;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Services
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class MessageListenerService : GcmListenerService
    {
        private readonly IVisualNotificationManager _notificationManager;
        private readonly IPushParser _parser;

        public MessageListenerService()
        {
            // Registered implementations replace the defaults; the container is read once per
            // service instance.
            _notificationManager = ServiceContainerManager.Default.Resolve<IVisualNotificationManager>() ?? new DefaultVisualNotificationManager();
            _parser = ServiceContainerManager.Default.Resolve<IPushParser>() ?? new DefaultPushParser();
        }

        public override void OnMessageReceived(string from, Bundle data)
        {
            var notification = _parser.Parse(data);

            var signalDispatcher = ServiceContainerManager.Default.Resolve<SignalDispatcher>();
            // With a dispatcher the message is signalled now and the notification carries no data,
            // so opening it does not signal it twice; without one the raw bundle goes on the
            // notification for PushManager.CheckNotificationData.
            if (signalDispatcher != null)
            {
                signalDispatcher.SendSignal(new PushReceivedSignal(notification));
                _notificationManager.ShowNotification(notification.Text, null);
            }
            else
            {
                _notificationManager.ShowNotification(notification.Text, data);
            }
        }
    }
}
