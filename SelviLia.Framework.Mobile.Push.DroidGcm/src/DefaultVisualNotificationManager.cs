/*
 * Shows a system notification for a push message, but only when the app is not in the foreground.
 * The foreground check runs on a ForegroundCheckTask and is awaited first. Only after that is a
 * launch intent built that reopens the app and carries the push data as an extra, which
 * PushManager.CheckNotificationData can read when the app starts from it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using SelviLia.Framework.Mobile.Push.DroidGcm.Interfaces;
using SelviLia.Framework.Mobile.Push.DroidGcm.Services;
using SelviLia.Framework.Mobile.Push.DroidGcm.Utils;
using AndroidX.Core.App;
using NotificationCompat = AndroidX.Core.App.NotificationCompat;
using NotificationManagerCompat = AndroidX.Core.App.NotificationManagerCompat;

namespace SelviLia.Framework.Mobile.Push.DroidGcm
{
    public class DefaultVisualNotificationManager : IVisualNotificationManager
    {
        /// <summary>
        /// Returns to the caller at the first await; the rest runs once the foreground check
        /// completes.
        /// </summary>
        public async void ShowNotification(string message, Bundle notificationData)
        {
            var context = global::Android.App.Application.Context;

            // IF in FOREGROUND don't send a notification
            if ((bool)await new ForegroundCheckTask().Execute(context).GetAsync())
            {
                return;
            }

            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            intent.AddFlags(ActivityFlags.SingleTop);
            // With null data the intent gets no extra, so opening the app from this notification
            // raises no push signal.
            if (notificationData != null) intent.PutExtra("notificationData", notificationData);
            var applicationInfo = context.PackageManager.GetApplicationInfo(context.PackageName, 0);
            // Request code 0 with UpdateCurrent means each new notification overwrites the extras
            // of the previous pending intent.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            // Android 8 and later show a notification only in a channel the app has created; the
            // package name is its id.
            NotificationManagerCompat.From(context).CreateNotificationChannel(
                new NotificationChannelCompat.Builder(context.PackageName, NotificationManagerCompat.ImportanceDefault)
                    .SetName(context.GetAppName()).Build());

            var builder = new NotificationCompat.Builder(context, context.PackageName)
                .SetSmallIcon(applicationInfo.Icon)
                .SetContentTitle(context.GetAppName())
                .SetContentText(message)
                .SetDefaults((int) NotificationDefaults.All)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManagerCompat.From(context);
            // The fixed id 0 makes each notification replace the one shown before it.
            notificationManager.Notify(0, builder.Build());
        }
    }
}
