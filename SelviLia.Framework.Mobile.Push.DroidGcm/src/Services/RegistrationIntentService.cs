/*
 * Gets or deletes the GCM token for the sender id in each request and reports changes as signals.
 * Requests run one at a time on the IntentService worker thread, and the static lock also
 * serialises other instances. A token is saved in the PushNotifications preferences and signalled
 * only when it differs from the stored one, so repeated registrations stay silent.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Iid;
using Android.OS;
using Android.Util;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using Android.Provider;
using Xamarin.Forms;
using DeviceInfo = SelviLia.Framework.Mobile.Push.Models.DeviceInfo;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Services
{
    [Service(Exported = false)]
    public class RegistrationIntentService : IntentService
    {
        static readonly object Locker = new object();

        const string UnregistrationAction = "UNREGISTER";
        const string TokenKey = "Token";

        public RegistrationIntentService() : base("RegistrationIntentService")
        {
        }

        /// <summary>
        /// Any exception, including one thrown while sending a signal, is caught and only logged,
        /// so the caller never sees an error.
        /// </summary>
        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                lock (Locker)
                {
                    var instanceId = InstanceID.GetInstance(this);
                    var senderId = intent.GetStringExtra("SenderId");
                    // Any action other than UNREGISTER is handled as registration.
                    if (intent.Action == UnregistrationAction)
                    {
                        // The sender id comes from the intent extra.
                        instanceId.DeleteToken(senderId, "GCM");

                        ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                            .SendSignal(new DeviceUnregisteredSignal(GetDevice()));
                    }
                    else
                    {
                        var token = instanceId.GetToken(senderId, "GCM", null);
                        ISharedPreferences prefs = GetSharedPreferences("PushNotifications", FileCreationMode.Private);
                        // On the first registration the stored value is empty, so any non-empty
                        // token is saved and signalled.
                        if (!string.Equals(prefs.GetString(TokenKey, string.Empty), token))
                        {
                            ISharedPreferencesEditor editor = prefs.Edit();
                            editor.PutString(TokenKey, token);
                            // The token is committed before the signal, so if a signal handler
                            // fails, the same token is not signalled again later.
                            editor.Commit();
                            ServiceContainerManager.Default.Resolve<SignalDispatcher>()
                                .SendSignal(new DeviceRegisteredSignal(GetDevice(token)));
                        }
                    }
                }
            }
            catch (Exception)
            {
                Log.Debug("RegistrationIntentService", "Failed to get a registration token");
            }
        }

        /// <summary>
        /// The Android id identifies the device; for unregistration the token stays null.
        /// </summary>
        private DeviceInfo GetDevice(string token = null) => new DeviceInfo
        {
            Id = Settings.Secure.GetString(Forms.Context.ContentResolver, Settings.Secure.AndroidId),
            Platform = TargetPlatform.Android,
            RawRegistrationId = token
        };
    }
}
