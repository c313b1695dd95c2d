// Stand-in for Mono.Android's Android.Content: contexts, intents with real extras and data, shared preferences
// kept as files in the app's data folder, the package manager over the app's manifest, and string resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";

        public virtual string PackageName => Package.Name;

        public virtual Context ApplicationContext => Application.Context;

        public ApplicationInfo ApplicationInfo => PackageManager.GetApplicationInfo(PackageName, 0);

        public PackageManager PackageManager { get; } = new PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Android.Content.Res.Resources Resources => new Android.Content.Res.Resources(GetType().Assembly);

        public string GetString(int resId) => Resources.GetString(resId);

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the activity service is provided and any other name gives null, whereas Android
            // returns its other system services, such as the notification service.
            return name == ActivityService ? new ActivityManager() : null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored, and each call gives a new object that rereads the file on every
            // get, whereas Android keeps one cached instance per name in memory.
            return new SharedPreferences(Path.Combine(Package.DataDirectory, "shared_prefs", name + ".xml"));
        }

        public Permission CheckSelfPermission(string permission)
        {
            // Only permissions passed to RequestPermissions count as granted, whereas Android
            // grants normal manifest permissions at install with no request.
            return Instrumentation.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>
        /// Starts the service the intent names (or whose intent filter takes its action; a new messaging token goes
        /// to the one that takes MESSAGING_EVENT) and hands it the intent.
        /// </summary>
        public ComponentName StartService(Intent service)
        {
            var action = service.Action == Firebase.Messaging.FirebaseMessaging.NewTokenEvent ? Firebase.Messaging.FirebaseMessaging.MessagingEvent : service.Action;
            var type = service.ComponentType ?? Package.Types().FirstOrDefault(t =>
                typeof(Android.App.Service).IsAssignableFrom(t) && !t.IsAbstract &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));
            if (type == null)
            {
                return null;
            }

            // Each start makes a fresh instance and runs OnCreate, the intent and OnDestroy before
            // returning, whereas Android keeps a started service running and reuses that instance
            // for later starts until it is stopped.
            var instance = (Android.App.Service)Activator.CreateInstance(type, true);
            instance.OnCreate();
            instance.Deliver(new Intent(service));
            instance.OnDestroy();
            return new ComponentName();
        }

        public void StartActivity(Intent intent)
        {
            new Instrumentation().StartActivitySync(intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    public sealed class ComponentName : Java.Lang.Object
    {
    }

    /// <summary>A set of actions an intent is matched against (named by SelviLia.Framework.Mobile.Push.DroidGcm's usings only).</summary>
    public class IntentFilter : Java.Lang.Object
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private Bundle _extras;

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Flags = o.Flags;
            ComponentType = o.ComponentType;
            Categories = new List<string>(o.Categories);
            _extras = o._extras == null ? null : new Bundle(o._extras);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public ICollection<string> Categories { get; private set; } = new List<string>();

        /// <summary>The class the intent is addressed to (its component).</summary>
        public Type ComponentType { get; private set; }

        /// <summary>A copy of the extras, or null when there are none.</summary>
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetClass(Context packageContext, Type type)
        {
            ComponentType = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (_extras ?? (_extras = new Bundle())).PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            (_extras ?? (_extras = new Bundle())).PutBundle(name, value);
            return this;
        }

        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        bool Contains(string key);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();

        void Apply();
    }

    // Android's format: <map><string name="key">value</string><boolean name="key" value="true" /></map>, one file
    // per preferences name.
    internal sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private static readonly object Locker = new object();
        private readonly string _path;
        private readonly Dictionary<string, object> _pending = new Dictionary<string, object>();
        private readonly HashSet<string> _removed = new HashSet<string>();

        public SharedPreferences(string path)
        {
            _path = path;
        }

        private Dictionary<string, object> Read()
        {
            if (!File.Exists(_path))
            {
                return new Dictionary<string, object>();
            }
            return XDocument.Load(_path).Root.Elements().ToDictionary(e => (string)e.Attribute("name"),
                e => e.Name == "boolean" ? (bool)e.Attribute("value") : (object)e.Value);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (Locker)
            {
                object value;
                return Read().TryGetValue(key, out value) ? (T)value : defValue;
            }
        }

        public string GetString(string key, string defValue) => Get(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public bool Contains(string key)
        {
            lock (Locker)
            {
                return Read().ContainsKey(key);
            }
        }

        public ISharedPreferencesEditor Edit() => new SharedPreferences(_path);

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            if (value == null)
            {
                return Remove(key);
            }
            _pending[key] = value;
            return this;
        }

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            _pending[key] = value;
            return this;
        }

        public ISharedPreferencesEditor Remove(string key)
        {
            _removed.Add(key);
            return this;
        }

        public bool Commit()
        {
            lock (Locker)
            {
                var values = Read();
                // Removals are applied before puts, so a key that is both removed and put in one
                // edit keeps the put even when Remove came last, whereas on Android the later call
                // wins.
                foreach (var key in _removed)
                {
                    values.Remove(key);
                }
                foreach (var pair in _pending)
                {
                    values[pair.Key] = pair.Value;
                }
                _removed.Clear();
                _pending.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                new XDocument(new XElement("map", values.Select(p => p.Value is bool flag
                        ? new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", flag))
                        : new XElement("string", new XAttribute("name", p.Key), p.Value))))
                    .Save(_path);
                return true;
            }
        }

        /// <summary>
        /// Apply writes the file before returning, whereas Android's apply updates memory at once
        /// and writes to disk in the background.
        /// </summary>
        public void Apply() => Commit();
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private readonly Assembly _app;

        internal Resources(Assembly app)
        {
            _app = app;
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetString(int id)
        {
            string text;
            var name = Package.ResourceName(id, "String", _app);
            if (name == null || !Package.Strings.TryGetValue(name, out text))
            {
                throw new NotFoundException($"String resource ID #0x{id:x}");
            }
            return text;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public int Icon { get; internal set; }

        internal string Label { get; set; }

        public string PackageName { get; internal set; }

        public string LoadLabel(PackageManager pm) => Package.Text(Label) ?? PackageName;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            // Any package name gets this app's label, and GetPackageInfo likewise reads this app's
            // manifest, whereas Android throws NameNotFoundException for a package that is not
            // installed.
            return new ApplicationInfo
            {
                PackageName = packageName,
                Label = Package.ApplicationAttribute("label"),
            };
        }

        /// <summary>The manifest's android:versionName.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return new PackageInfo
            {
                VersionName = Package.ManifestAttribute("versionName"),
            };
        }

        /// <summary>An intent for the manifest's launcher activity, or null if the package has none.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            var launcher = packageName == Package.Name ? Package.LauncherActivity() : null;
            if (launcher == null)
            {
                return null;
            }
            return new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetClass(null, launcher);
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => _text.Contains(":") ? _text.Substring(0, _text.IndexOf(':')) : null;

        public string Host => System.Uri.TryCreate(_text, UriKind.Absolute, out var uri) ? uri.Host : null;

        public override string ToString() => _text;
    }
}
