// Stand-in for the AndroidX bindings (Xamarin.AndroidX.Core / AppCompat): the notification builder, the
// notification manager that keeps what was posted readable, and AppCompat's activity and night-mode switch.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(string packageName, int id, Android.App.Notification notification)
        {
            PackageName = packageName;
            Id = id;
            Notification = notification;
        }

        public string PackageName { get; }

        public int Id { get; }

        public Android.App.Notification Notification { get; }
    }
}

namespace AndroidX.Core.App
{
    using Android.Service.Notification;

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Android.App.Notification _notification = new Android.App.Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.Icon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Extras.PutString(Android.App.Notification.ExtraTitle, title);
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Extras.PutString(Android.App.Notification.ExtraText, text);
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                _notification.Defaults = (NotificationDefaults)defaults;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.Flags = autoCancel
                    ? _notification.Flags | NotificationFlags.AutoCancel
                    : _notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// Build hands back the one Notification that the builder keeps changing, so setters
            /// called afterwards also change notifications already built, whereas
            /// NotificationCompat.Builder.build makes a new Notification on each call.
            /// </summary>
            public Android.App.Notification Build() => _notification;
        }
    }

    public sealed class NotificationChannelCompat : Java.Lang.Object
    {
        private NotificationChannelCompat(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public class Builder : Java.Lang.Object
        {
            private readonly string _id;

            /// <summary>
            /// The importance argument is dropped and SetName keeps no name, so a built channel
            /// carries only its id, unlike the real channel, which keeps both.
            /// </summary>
            public Builder(string id, int importance)
            {
                _id = id;
            }

            public Builder SetName(string name) => this;

            public NotificationChannelCompat Build() => new NotificationChannelCompat(_id);
        }
    }

    /// <summary>
    /// The device's notification shade: posting with an id already shown replaces that entry. As on
    /// Android 8 and later, a notification that names no channel the app has created is not shown.
    /// </summary>
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        public const int ImportanceDefault = 3;

        private static readonly List<StatusBarNotification> Posted = new List<StatusBarNotification>();
        private static readonly HashSet<(string, string)> Channels = new HashSet<(string, string)>();

        private readonly Context _context;

        private NotificationManagerCompat(Context context)
        {
            _context = context;
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);

        public IList<StatusBarNotification> ActiveNotifications
        {
            get
            {
                lock (Posted)
                {
                    return Posted.Where(n => n.PackageName == _context.PackageName).ToList();
                }
            }
        }

        public void CreateNotificationChannel(NotificationChannelCompat channel)
        {
            lock (Posted)
            {
                Channels.Add((_context.PackageName, channel.Id));
            }
        }

        public void Notify(int id, Android.App.Notification notification)
        {
            lock (Posted)
            {
                if (!Channels.Contains((_context.PackageName, notification.ChannelId)))
                {
                    return;
                }
                Posted.RemoveAll(n => n.PackageName == _context.PackageName && n.Id == id);
                Posted.Add(new StatusBarNotification(_context.PackageName, id, notification));
            }
        }

        public void CancelAll()
        {
            lock (Posted)
            {
                Posted.RemoveAll(n => n.PackageName == _context.PackageName);
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }

    /// <summary>
    /// Setting the mode here only stores the number, whereas AppCompat applies a changed default
    /// night mode to its running activities.
    /// </summary>
    public static class AppCompatDelegate
    {
        /// <summary>1 is MODE_NIGHT_NO, 2 MODE_NIGHT_YES, -1 follow the system.</summary>
        public static int DefaultNightMode { get; set; } = -1;
    }
}
