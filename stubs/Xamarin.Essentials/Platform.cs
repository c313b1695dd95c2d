// Stand-in for Xamarin.Essentials' Platform, AppInfo, DeviceInfo and MainThread on the stand-in Android device
// (stubs/Mono.Android): the app's package and version come from its manifest, the device's from Android.OS.Build.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static Context AppContext => Application.Context;

        public static void Init(Activity activity, Bundle bundle)
        {
            // This only stores the given activity and ignores the bundle. Xamarin.Essentials also
            // registers activity lifecycle callbacks, so its CurrentActivity follows whichever
            // activity later comes to the front.
            CurrentActivity = activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Permissions.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    public static class AppInfo
    {
        public static string PackageName => Platform.AppContext.PackageName;

        public static string VersionString =>
            Platform.AppContext.PackageManager.GetPackageInfo(PackageName, 0).VersionName;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Only Android is defined; Xamarin.Essentials also offers iOS, UWP and other platforms,
        /// plus DevicePlatform.Create.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static string Model => Build.Model;

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => Build.VERSION.Release;

        public static Version Version => Version.TryParse(VersionString.Contains(".") ? VersionString : VersionString + ".0", out var v) ? v : new Version(0, 0);
    }

    /// <summary>The headless device has no UI loop of its own: work sent to the main thread runs at once.</summary>
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
    }
}
