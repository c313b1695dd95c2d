/*
 * Checks the FCM push code on a device. Each test either starts the app's messaging service with
 * an intent that mimics a Firebase event or calls PushManager directly. It then awaits the signal
 * the push code publishes and compares the signal's fields with the input.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using SelviLia.Framework.Mobile.Push.Signals;
using Xunit;
using PushManager = SelviLia.Framework.Mobile.Push.DroidFcm.Dependencies.PushManager;

namespace Droid.Tests
{
    public class FcmPushTests : DeviceTest
    {
        [Fact]
        public async Task DeliveredMessageReachesPushListenerWithTextAndData()
        {
            // An intent with the MessagingEvent action delivers a message as Firebase would. The
            // notification body becomes the text, and the other extras remain parameters.
            Activity.StartService(new Intent(FirebaseMessaging.MessagingEvent)
                .PutExtra("gcm.notification.body", "Pick-up moved to 17:00")
                .PutExtra("message_id", "42"));

            var signal = await Signal<PushReceivedSignal>();
            Assert.Equal("Pick-up moved to 17:00", signal.Notification.Text);
            Assert.Equal("42", signal.Notification.AdditionalParameters["message_id"]);
        }

        [Fact]
        public async Task RegisterSendsDeviceRegisteredWithToken()
        {
            new PushManager().Register();

            var signal = await Signal<DeviceRegisteredSignal>();
            // The token is fetched again with the same sender id and scope to compare it with the
            // registered one. The device id is the secure Android ID.
            var token = FirebaseInstanceId.Instance.GetToken(FirebaseApp.Instance.Options.GcmSenderId, FirebaseMessaging.InstanceIdScope);
            Assert.Equal(token, signal.Device.RawRegistrationId);
            Assert.Equal(Settings.Secure.GetString(Activity.ContentResolver, Settings.Secure.AndroidId), signal.Device.Id);
        }

        [Fact]
        public async Task NewTokenIsSentAsDeviceRegistered()
        {
            // The NewTokenEvent intent carries a rotated token in its "token" extra.
            Activity.StartService(new Intent(FirebaseMessaging.NewTokenEvent).PutExtra("token", "rotated-token"));

            var signal = await Signal<DeviceRegisteredSignal>();
            Assert.Equal("rotated-token", signal.Device.RawRegistrationId);
        }

        [Fact]
        public async Task LaunchIntentExtrasAreSentAsNotification()
        {
            // An extra without a value must not stop the launch.
            PushManager.CheckNotificationData(new Intent(Intent.ActionMain)
                .PutExtra("message", "New photo").PutExtra("type", "message").PutExtra("badge", (string)null));

            var signal = await Signal<PushReceivedSignal>();
            Assert.Equal("New photo", signal.Notification.Text);
            Assert.Equal("message", signal.Notification.AdditionalParameters["type"]);
            // A null extra is kept as a key with a null value, not dropped.
            Assert.Null(signal.Notification.AdditionalParameters["badge"]);
        }
    }
}
