/*
 * Sets up Forms without a device by supplying fixed screen info, a resource provider and platform
 * services in a static constructor that runs when Init is first called. Work meant for the main
 * thread runs inline, and timers and the ticker never fire. Hashes return their input, and named
 * sizes, native sizes and colors are fixed values. Loading a stream or isolated storage throws
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Framework.Tests
{
    /// <summary>
    /// Minimal platform services so Forms views, pages and Application work without a device.
    /// </summary>
    internal static class HeadlessForms
    {
        static HeadlessForms()
        {
            Device.Info = new Info();
            Device.PlatformServices = new Services();
            DependencyService.Register<ISystemResourcesProvider, Resources>();
        }

        /// <summary>
        /// Runs the static constructor once.
        /// </summary>
        public static void Init()
        {
        }

        private class Info : DeviceInfo
        {
            /// <summary>
            /// 1080 by 1920 pixels shown as 360 by 640 gives the scaling factor of 3 below.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        private class Resources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class NoTicker : Ticker
        {
            /// <summary>
            /// Enabling and disabling do nothing, so animations built on the ticker never advance.
            /// </summary>
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        private class Services : IPlatformServices
        {
            /// <summary>
            /// False tells Forms that any thread may touch UI, which matches
            /// BeginInvokeOnMainThread running the action at once.
            /// </summary>
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new NoTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input;
            public string GetMD5Hash(string input) => input;
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            /// <summary>
            /// The callback is never invoked, so timer-driven code does not run in these tests.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            /// <summary>
            /// Every view measures as 100 by 20, whatever the constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(100, 20));
        }
    }
}
