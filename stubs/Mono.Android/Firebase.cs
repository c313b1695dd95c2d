// Stand-in for Xamarin.Firebase.Messaging / Iid and Xamarin.GooglePlayServices.Gcm / Iid: the instance token is
// made once per app install and kept in its data folder until deleted; a pushed message reaches the app as the
// system delivers it, an intent with the message's extras started at the service whose intent filter takes the
// action (com.google.firebase.MESSAGING_EVENT, com.google.android.c2dm.intent.RECEIVE). As the Firebase SDK does,
// a message with a notification part that arrives while the app is in the background is posted to the
// notification shade instead (in the SDK's fallback channel), its tap opening the app with the message's data.
// A new token (com.google.firebase.messaging.NEW_TOKEN) goes to the service that takes MESSAGING_EVENT.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public sealed class FirebaseOptions : Java.Lang.Object
    {
        public string GcmSenderId { get; internal set; }
    }

    public sealed class FirebaseApp : Java.Lang.Object
    {
        private static readonly Lazy<FirebaseApp> Default = new Lazy<FirebaseApp>(() => new FirebaseApp());

        private FirebaseApp()
        {
            // The google-services plugin turns google-services.json into these string resources.
            string value;
            Options = new FirebaseOptions
            {
                GcmSenderId = Package.Strings.TryGetValue("gcm_defaultSenderId", out value) ? value : null,
            };
        }

        public static FirebaseApp Instance => Default.Value;

        public FirebaseOptions Options { get; }
    }

    /// <summary>The app install's token, kept in a file of its data folder.</summary>
    internal static class InstanceToken
    {
        private static readonly object Locker = new object();

        private static string FilePath(string name) => Path.Combine(Package.DataDirectory, "files", name);

        internal static string Get(string name)
        {
            lock (Locker)
            {
                var path = FilePath(name);
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var bytes = new byte[32];
                    System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                    File.WriteAllText(path, Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_'));
                }
                return File.ReadAllText(path);
            }
        }

        internal static void Delete(string name)
        {
            lock (Locker)
            {
                File.Delete(FilePath(name));
            }
        }
    }
}

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string GetToken(string authorizedEntity, string scope) => Firebase.InstanceToken.Get("fcm_token");

        public void DeleteInstanceId() => Firebase.InstanceToken.Delete("fcm_token");
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        public const string InstanceIdScope = "FCM";
        public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        public const string NewTokenEvent = "com.google.firebase.messaging.NEW_TOKEN";
    }

    /// <summary>A message as FCM delivers it: notification fields under gcm.notification.*, data as plain extras.</summary>
    public sealed class RemoteMessage : Java.Lang.Object
    {
        private const string NotificationPrefix = "gcm.notification.";
        private readonly Bundle _bundle;

        public RemoteMessage(Bundle bundle)
        {
            _bundle = bundle ?? new Bundle();
        }

        public IDictionary<string, string> Data
        {
            get
            {
                var data = new Dictionary<string, string>();
                foreach (var key in _bundle.KeySet())
                {
                    if (!key.StartsWith("google.", StringComparison.Ordinal) && !key.StartsWith("gcm.", StringComparison.Ordinal) && key != "from")
                    {
                        data[key] = _bundle.GetString(key);
                    }
                }
                return data;
            }
        }

        public Notification GetNotification()
        {
            var title = _bundle.GetString(NotificationPrefix + "title");
            var body = _bundle.GetString(NotificationPrefix + "body");
            return title == null && body == null ? null : new Notification(title, body);
        }

        public sealed class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        private static int _notificationId;

        internal override void Deliver(Intent intent)
        {
            if (intent.Action == FirebaseMessaging.NewTokenEvent)
            {
                OnNewToken(intent.GetStringExtra("token"));
                return;
            }

            var message = new RemoteMessage(intent.Extras);
            var notification = message.GetNotification();
            var foreground = new ActivityManager().RunningAppProcesses[0].Importance == Importance.Foreground;
            if (notification == null || foreground)
            {
                OnMessageReceived(message);
                return;
            }

            // A notification message while the app is in the background: the SDK posts it itself, and a tap on
            // it opens the launcher activity with the message's data as extras.
            var launch = PackageManager.GetLaunchIntentForPackage(PackageName);
            foreach (var pair in message.Data)
            {
                launch?.PutExtra(pair.Key, pair.Value);
            }
            var shade = AndroidX.Core.App.NotificationManagerCompat.From(this);
            shade.CreateNotificationChannel(new AndroidX.Core.App.NotificationChannelCompat.Builder(
                "fcm_fallback_notification_channel", AndroidX.Core.App.NotificationManagerCompat.ImportanceDefault).Build());
            var builder = new AndroidX.Core.App.NotificationCompat.Builder(this, "fcm_fallback_notification_channel")
                .SetContentTitle(notification.Title ?? ApplicationInfo.LoadLabel(PackageManager))
                .SetContentText(notification.Body)
                .SetAutoCancel(true);
            if (launch != null)
            {
                builder.SetContentIntent(PendingIntent.GetActivity(this, 0, launch, PendingIntentFlags.OneShot));
            }
            shade.Notify(System.Threading.Interlocked.Increment(ref _notificationId), builder.Build());
        }
    }
}

namespace Android.Gms.Gcm
{
    public class GcmListenerService : Android.App.Service
    {
        public virtual void OnMessageReceived(string from, Bundle data)
        {
        }

        internal override void Deliver(Intent intent)
        {
            var data = intent.Extras ?? new Bundle();
            var from = data.GetString("from");
            data.Remove("from");
            OnMessageReceived(from, data);
        }
    }
}

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        private InstanceID()
        {
        }

        public static InstanceID GetInstance(Context context) => new InstanceID();

        /// <summary>A token for the sender; GCM refuses a request with no sender id.</summary>
        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            if (string.IsNullOrEmpty(authorizedEntity))
            {
                throw new Java.IO.IOException("INVALID_SENDER");
            }
            return Firebase.InstanceToken.Get("gcm_token_" + authorizedEntity);
        }

        public void DeleteToken(string authorizedEntity, string scope)
        {
            if (string.IsNullOrEmpty(authorizedEntity))
            {
                throw new Java.IO.IOException("INVALID_SENDER");
            }
            Firebase.InstanceToken.Delete("gcm_token_" + authorizedEntity);
        }
    }

    public class InstanceIDListenerService : Android.App.Service
    {
        public virtual void OnTokenRefresh()
        {
        }

        internal override void Deliver(Intent intent) => OnTokenRefresh();
    }
}
