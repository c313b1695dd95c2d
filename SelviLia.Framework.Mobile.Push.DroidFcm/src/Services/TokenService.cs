/*
 * Firebase service that signals a device registration whenever a token is issued. The signal
 * carries the new token and the Android ID, the same as PushManager.Register sends.
 */
using Android.Util;
using Firebase.Messaging;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.DroidFcm.Utils;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Services
{
    [Android.App.Service(Exported = true)]
    [Android.App.IntentFilter(new[] {"com.google.firebase.INSTANCE_ID_EVENT"})]
    internal class TokenService : FirebaseMessagingService
    {
        // Firebase also calls this when it rotates the token, so listeners can see repeated
        // registrations for the same device.
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            SendRegistrationToServer(token);
        }

        private void SendRegistrationToServer(string token)
        {
            ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                .SendSignal(new DeviceRegisteredSignal(DeviceUtils.GetDevice(token)));
        }
    }
}
