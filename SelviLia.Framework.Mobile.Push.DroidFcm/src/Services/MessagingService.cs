/*
 * Receives Firebase messages, parses each one into a NotificationBase and dispatches it as a
 * PushReceivedSignal. Because it inherits from TokenService, it also reports new tokens.
 */
using Android.App;
using Firebase.Messaging;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.DroidFcm.Interfaces;
using SelviLia.Framework.Mobile.Push.DroidFcm.Utils;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Services
{
    // The service that takes MESSAGING_EVENT is also the one told of new tokens, so it registers
    // them as TokenService does.
    [Service(Exported = false)]
    [IntentFilter(new[] {"com.google.firebase.MESSAGING_EVENT"})]
    internal class MessagingService : TokenService
    {
        private readonly IPushParser _parser;

        public MessagingService()
        {
            // The parser is chosen once for each service instance, so a parser registered later is
            // only used once the service is recreated.
            _parser = ServiceContainerManager.Default.Resolve<IPushParser>() ?? new DefaultPushParser();
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            var notification = _parser.Parse(message);
            // If no dispatcher is registered, the notification is dropped without any signal.
            ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                ?.SendSignal(new PushReceivedSignal(notification));
        }
    }
}
