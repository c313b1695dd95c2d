// Stand-in for Xamarin.Essentials' Preferences, FileSystem and DeviceDisplay on the stand-in Android device
// (stubs/Mono.Android): preferences are the app's shared preferences "<package>.xamarinessentials", the folders
// are the app's data folders, the display is the device's screen.
using System.IO;
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only string and bool values are handled, with no shared-name overloads, ContainsKey or
    /// Clear; Xamarin.Essentials also stores int, long, double, float and DateTime.
    /// </summary>
    public static class Preferences
    {
        private static ISharedPreferences Store =>
            Platform.AppContext.GetSharedPreferences(AppInfo.PackageName + ".xamarinessentials", FileCreationMode.Private);

        public static string Get(string key, string defaultValue) => Store.GetString(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.GetBoolean(key, defaultValue);

        public static void Set(string key, string value) => Store.Edit().PutString(key, value).Apply();

        public static void Set(string key, bool value) => Store.Edit().PutBoolean(key, value).Apply();

        public static void Remove(string key) => Store.Edit().Remove(key).Apply();
    }

    public static class FileSystem
    {
        public static string AppDataDirectory =>
            Directory.CreateDirectory(Path.Combine(Application.DeviceDataDirectory, AppInfo.PackageName, "files")).FullName;

        public static string CacheDirectory =>
            Directory.CreateDirectory(Path.Combine(Application.DeviceDataDirectory, AppInfo.PackageName, "cache")).FullName;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double density)
        {
            Density = density;
        }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                return new DisplayInfo(Platform.AppContext.Resources.DisplayMetrics.Density);
            }
        }
    }
}
