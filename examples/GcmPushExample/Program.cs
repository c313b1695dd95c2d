using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace GcmPushExample
{
    public static class Program
    {
        public static void Main()
        {
            // A fresh install on the stand-in device, so the registration gets a new token.
            Android.App.Application.DeviceDataDirectory = Path.Combine(Path.GetTempPath(), "gcm-push-example-" + Guid.NewGuid().ToString("N"));
            PushLog.Current.Output = Console.Out;
            Run();
            Directory.Delete(Android.App.Application.DeviceDataDirectory, true);
        }

        /// <summary>
        /// Starts the app (which registers), sends it to the background, lets GCM deliver a message
        /// and prints the notification the app posted.
        /// </summary>
        public static Notification Run()
        {
            var activity = new Instrumentation().StartActivitySync(new Intent(Intent.ActionMain));
            PushLog.Current.Registered.Wait();

            activity.OnBackPressed();
            Android.App.Application.Context.StartService(new Intent("com.google.android.c2dm.intent.RECEIVE")
                .PutExtra("from", MainActivity.SenderId).PutExtra("message", "Hello from GCM"));
            PushLog.Current.Received.Wait();

            var shade = NotificationManagerCompat.From(Android.App.Application.Context);
            var end = DateTime.UtcNow.AddSeconds(10);
            while (shade.ActiveNotifications.Count == 0 && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(20);
            }
            var posted = shade.ActiveNotifications.Single().Notification;
            PushLog.Current.Output.WriteLine($"notification   -> {posted.Extras.GetString(Notification.ExtraTitle)}: {posted.Extras.GetString(Notification.ExtraText)}");
            return posted;
        }
    }
}
