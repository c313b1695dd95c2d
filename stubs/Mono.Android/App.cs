// Stand-in for Mono.Android's Android.App: the application context, activities whose lifecycle the device (or a
// test, through Instrumentation) drives, started services, pending intents and notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private static readonly Application Instance = new Application();

        /// <summary>The application context.</summary>
        public static Context Context => Instance;

        /// <summary>Folder of the stand-in device's storage; each installed package keeps its data under it.</summary>
        public static string DeviceDataDirectory { get; set; } =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "android-device");
    }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public bool IsFinishing { get; private set; }

        internal bool IsResumed { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>Asks the device user for the permissions; the answer comes back through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Every requested permission is granted without asking, and the callback runs before
            // RequestPermissions returns, whereas Android shows a dialog and calls
            // OnRequestPermissionsResult later with what the user chose.
            var results = permissions.Select(p =>
            {
                Instrumentation.GrantedPermissions.Add(p);
                return CheckSelfPermission(p);
            }).ToArray();
            OnRequestPermissionsResult(requestCode, permissions, results);
        }

        public void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            // Pause, stop and destroy run before Finish returns, and the activity below gets
            // OnStart and OnResume with no OnRestart, whereas Android's finish returns at once and
            // these callbacks follow later.
            IsFinishing = true;
            if (IsResumed)
            {
                IsResumed = false;
                OnPause();
            }
            OnStop();
            OnDestroy();
            lock (Instrumentation.Stack)
            {
                Instrumentation.Stack.Remove(this);
                var top = Instrumentation.Stack.LastOrDefault();
                if (top != null && !top.IsResumed)
                {
                    top.IsResumed = true;
                    top.OnStart();
                    top.OnResume();
                }
            }
        }

        internal void Create(Intent intent)
        {
            Intent = intent;
            OnCreate(null);
            OnStart();
            IsResumed = true;
            OnResume();
        }

        internal void NewIntent(Intent intent) => OnNewIntent(intent);

        internal void Pause()
        {
            IsResumed = false;
            OnPause();
            OnStop();
        }
    }

    /// <summary>
    /// Drives activities the way the system does: starting one creates it (or hands a running single-task or
    /// single-top one the new intent), the one below pauses; the running activities are listed top last.
    /// </summary>
    public class Instrumentation
    {
        internal static readonly List<Activity> Stack = new List<Activity>();

        internal static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        public static IReadOnlyList<Activity> RunningActivities
        {
            get
            {
                lock (Stack)
                {
                    return Stack.ToList();
                }
            }
        }

        public Activity StartActivitySync(Intent intent)
        {
            var type = intent.ComponentType ?? ResolveActivity(intent);
            if (type == null)
            {
                throw new InvalidOperationException("No Activity found to handle " + intent.Action);
            }

            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            Activity running;
            lock (Stack)
            {
                running = Stack.LastOrDefault(a => a.GetType() == type);
                var top = Stack.LastOrDefault();
                var reuse = running != null && (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance ||
                            ((mode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop)) && running == top));
                if (!reuse)
                {
                    running = null;
                }
            }

            // A reused activity only receives OnNewIntent: activities above a single-task one stay
            // on Stack and nothing is paused or resumed, whereas Android clears those above it and
            // pauses it before onNewIntent.
            if (running != null)
            {
                CallActivityOnNewIntent(running, intent);
                return running;
            }

            var activity = (Activity)Activator.CreateInstance(type, true);
            Activity below;
            lock (Stack)
            {
                below = Stack.LastOrDefault(a => a.IsResumed);
                Stack.Add(activity);
            }
            // The activity below is stopped as well as paused before the new one is created,
            // whereas on Android its onStop comes only after the new activity has resumed.
            below?.Pause();
            activity.Create(intent);
            return activity;
        }

        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            activity.NewIntent(intent);
        }

        private static Type ResolveActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionMain)
            {
                return Package.LauncherActivity();
            }
            // Only the action, scheme and host are matched, and the first fitting type wins,
            // whereas Android also matches categories and needs CATEGORY_DEFAULT in the filter.
            return Package.Types().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action) &&
                    (f.DataScheme == null || f.DataScheme == intent.Data?.Scheme) &&
                    (f.DataHost == null || f.DataHost == intent.Data?.Host)));
        }
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>Hands a start intent to the service; the service kinds below handle it their own way.</summary>
        internal abstract void Deliver(Intent intent);
    }

    public abstract class IntentService : Service
    {
        protected IntentService()
        {
        }

        protected IntentService(string name)
        {
        }

        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>
        /// OnHandleIntent runs on the caller's thread within StartService, whereas Android's
        /// IntentService runs it on a worker thread.
        /// </summary>
        internal override void Deliver(Intent intent) => OnHandleIntent(intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x08000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context _context;
        private readonly Intent _intent;
        private readonly PendingIntentFlags _flags;
        private bool _sent;

        private PendingIntent(Context context, Intent intent, PendingIntentFlags flags)
        {
            _context = context;
            _intent = new Intent(intent);
            _flags = flags;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The requestCode is ignored and each call makes a new pending intent with its own
            // copy, so UpdateCurrent has no effect, whereas Android returns the existing one for
            // an equal intent and request code.
            return new PendingIntent(context, intent, flags);
        }

        /// <summary>Fires the intent (a tap on the notification that holds it).</summary>
        public void Send()
        {
            if (_sent && _flags.HasFlag(PendingIntentFlags.OneShot))
            {
                throw new CanceledException();
            }
            _sent = true;
            _context.StartActivity(new Intent(_intent));
        }

        public class CanceledException : Exception
        {
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16,
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public string ChannelId { get; internal set; }

        public PendingIntent ContentIntent { get; set; }

        public Bundle Extras { get; set; } = new Bundle();

        public int Icon { get; set; }

        public NotificationDefaults Defaults { get; set; }

        public NotificationFlags Flags { get; set; }
    }

    public enum Importance
    {
        Foreground = 100,
        Background = 400,
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>This app's process: foreground while one of its activities is resumed.</summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo
            {
                ProcessName = Application.Context.PackageName,
                Importance = Instrumentation.RunningActivities.Any(a => a.IsResumed) ? Importance.Foreground : Importance.Background,
            },
        };

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName { get; set; }

            public Importance Importance { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }
}

namespace Android.Views
{
    public enum SoftInput
    {
        AdjustResize = 16,
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            StatusBarColor = color;
        }

        public void SetSoftInputMode(SoftInput mode)
        {
            SoftInputMode = mode;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // The ids of the generated Resource class are final here; nothing needs to be patched in.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Util
{
    /// <summary>The stand-in phone's screen: 1080 x 1920 pixels at 420 dpi (density 2.625).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => 1080;
        public int HeightPixels => 1920;
        public float Density => 2.625f;
    }

    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            System.Diagnostics.Trace.WriteLine($"{level}/{tag}: {msg}");
            // Returns 0, whereas Android's Log methods return the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            private static readonly object Locker = new object();

            /// <summary>Android ID: 64 random bits made once for the device and kept in its storage.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                lock (Locker)
                {
                    var path = Path.Combine(App.Application.DeviceDataDirectory, "settings_secure_android_id");
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(App.Application.DeviceDataDirectory);
                        var bytes = new byte[8];
                        System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                        File.WriteAllText(path, Convert.ToHexString(bytes).ToLowerInvariant());
                    }
                    return File.ReadAllText(path);
                }
            }
        }
    }
}
