/*
 * Sends registration and unregistration requests to RegistrationIntentService, and turns push data
 * left on a launch intent into a push signal. Configure must run before Register or Unregister,
 * because it sets the sender id that each request carries as the SenderId extra; without it that
 * extra is null.
 */
using Android.App;
using Android.Content;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces;
using SelviLia.Framework.Mobile.Push.DroidGcm.Services;
using SelviLia.Framework.Mobile.Push.Interfaces;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using IntentFilter = Android.Content.IntentFilter;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Dependencies
{
    public class PushManager : IPushManager
    {
        private const string UnregistrationAction = "UNREGISTER";
        private const string RegistrationAction = "REGISTER";

        string _senderId;

        /// <summary>
        /// The action string alone tells the service what to do; the service treats any action but
        /// UNREGISTER as registration.
        /// </summary>
        void SendIntent(string action)
        {
            var intent = new Intent(action);
            intent.SetClass(Application.Context, typeof(RegistrationIntentService));
            intent.PutExtra("SenderId", _senderId);
            Application.Context.StartService(intent);
        }

        public void Configure(PushNotificationSettings settings)
        {
            _senderId = settings.AndroidGcmProjectId;
        }

        public void Register()
        {
            SendIntent(RegistrationAction);
        }

        public void Unregister()
        {
            SendIntent(UnregistrationAction);
        }

        /// <summary>
        /// Check if has some pending notificationData 
        /// </summary>
        /// <param name="intent"></param>
    public static void CheckNotificationData(Intent intent)
        {            
            // A launch intent has this extra only when DefaultVisualNotificationManager was given
            // data, which MessageListenerService passes when it resolved no signal dispatcher.
            if (!intent.HasExtra("notificationData"))
            {
                return;
            }
            var notificationData = intent.GetBundleExtra("notificationData");
            if (notificationData == null)
            {
                return;
            }


            // Uses the same parser fallback as MessageListenerService, so this signal matches one
            // sent for a message handled while the app was running.
            var parser = ServiceContainerManager.Default.Resolve<IPushParser>() ?? new DefaultPushParser();
            var notification = parser.Parse(notificationData);
            
            
            ServiceContainerManager.Default.Resolve<SignalDispatcher>().SendSignal(new PushReceivedSignal(notification));
        }

       
    }
}
