/*
 * Checks the GCM push code on a device: a background message that posts a notification whose tap
 * opens the test activity with the message's data, and registration through PushManager and
 * through a token refresh. The registration tests compare the signal's token with the InstanceID
 * token for the same sender id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Iid;
using AndroidX.Core.App;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Push.Signals;
using Xunit;
using PushManager = SelviLia.Framework.Mobile.Push.DroidGcm.Dependencies.PushManager;

namespace Droid.Tests
{
    public class GcmPushTests : DeviceTest
    {
        [Fact]
        public async Task BackgroundMessagePostsNotificationWhoseTapCarriesTheData()
        {
            // The app is not running: no activity, no dispatcher.
            Activity.Finish();
            // Without a service container there is no dispatcher, as in an app that is not
            // running.
            ServiceContainerManager.Default = null;
            TestActivity.Intents.Clear();
            var shade = NotificationManagerCompat.From(Android.App.Application.Context);
            // Clearing recorded intents and notifications first lets the Single calls below see
            // only what this message produces.
            shade.CancelAll();

            // A raw c2dm RECEIVE intent delivers the message without the Firebase layer.
            Android.App.Application.Context.StartService(new Intent("com.google.android.c2dm.intent.RECEIVE")
                .PutExtra("from", "1234").PutExtra("message", "Invoice ready").PutExtra("invoice_id", "9"));

            // Polls every 20 ms for up to 10 seconds. If nothing was posted, Single below throws.
            var end = DateTime.UtcNow.AddSeconds(10);
            while (shade.ActiveNotifications.Count == 0 && DateTime.UtcNow < end)
            {
                await Task.Delay(20);
            }
            var posted = shade.ActiveNotifications.Single().Notification;
            Assert.Equal("Invoice ready", posted.Extras.GetString(Notification.ExtraText));
            Assert.Equal("Droid tests", posted.Extras.GetString(Notification.ExtraTitle));

            posted.ContentIntent.Send();
            // The tap's intent carries the message's extras in a bundle named "notificationData".
            Assert.Equal("9", TestActivity.Intents.Single().GetBundleExtra("notificationData").GetString("invoice_id"));
        }

        [Fact]
        public async Task RegisterThroughRegistrationServiceSendsDeviceRegistered()
        {
            var manager = new PushManager();
            // The configured project id is the sender id used for the token, with the "GCM" scope.
            manager.Configure(new PushNotificationSettings { AndroidGcmProjectId = "1234" });
            manager.Register();

            var signal = await Signal<DeviceRegisteredSignal>();
            Assert.Equal(InstanceID.GetInstance(Activity).GetToken("1234", "GCM", null), signal.Device.RawRegistrationId);
        }

        [Fact]
        public async Task TokenRefreshRegistersWithTheConfiguredSenderId()
        {
            // Init sets up the shared PushManager, which must exist before it can be configured.
            SelviLia.Framework.Mobile.Push.DroidGcm.Push.Init();
            SelviLia.Framework.Mobile.Push.Push.PushManager.Configure(new PushNotificationSettings { AndroidGcmProjectId = "1234" });

            // The InstanceID intent starts a token refresh, which registers again with the
            // configured sender id.
            Activity.StartService(new Intent("com.google.android.gms.iid.InstanceID"));

            var signal = await Signal<DeviceRegisteredSignal>();
            Assert.Equal(InstanceID.GetInstance(Activity).GetToken("1234", "GCM", null), signal.Device.RawRegistrationId);
        }
    }
}
