/*
 * Handles Android push registration through Firebase Cloud Messaging and reports each outcome as a
 * signal through the resolved SignalDispatcher. Register and Unregister run their Firebase calls
 * on a thread-pool task, so they return before the token is fetched or the instance ID is deleted,
 * and the signal is sent from that task. CheckNotificationData turns an Intent's extras into a
 * NotificationBase and dispatches it as a received push.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.DroidFcm.Interfaces;
using SelviLia.Framework.Mobile.Push.DroidFcm.Utils;
using SelviLia.Framework.Mobile.Push.Interfaces;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Dependencies
{
    public class PushManager : IPushManager
    {
        /// <summary>
        /// The settings are ignored, so calling this has no effect.
        /// </summary>
        public void Configure(PushNotificationSettings settings)
        {
        }

        public void Register()
        {
            Task.Run(() =>
            {
                var instance = FirebaseInstanceId.Instance;
                // The token is requested for the project's sender ID with the messaging scope.
                var token = instance.GetToken(FirebaseApp.Instance.Options.GcmSenderId,
                    FirebaseMessaging.InstanceIdScope);

                ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                    .SendSignal(new DeviceRegisteredSignal(DeviceUtils.GetDevice(token)));
            });
        }

        public void Unregister()
        {
            Task.Run(() =>
            {
                var instance = FirebaseInstanceId.Instance;

                instance.DeleteInstanceId();

                ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                    .SendSignal(new DeviceUnregisteredSignal(DeviceUtils.GetDevice()));
            });
        }

        public static void CheckNotificationData(Intent intent)
        {
            // An Intent without extras sends no signal at all.
            if (intent.Extras == null)
            {
                return;
            }

            var notificationData = intent.Extras;
            // A parser registered in the container takes precedence over the built-in one.
            var parser = ServiceContainerManager.Default.Resolve<IPushParser>() ?? new DefaultPushParser();
            var notification = parser.Parse(notificationData);
            ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                .SendSignal(new PushReceivedSignal(notification));
        }
    }
}
