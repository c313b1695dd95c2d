using System;
using System.IO;
using System.Diagnostics.Metrics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using Android.Content;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using ParentsBackend;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// A fresh device running the app from its launcher activity against the server stand-in,
    /// which runs in-process on a free loopback port with the data the test gives.
    /// </summary>
    public sealed class RunningApp : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);
        private static readonly MeterListener ServerRequests = new MeterListener();
        private static int _requestsInFlight;
        private static DateTime _lastRequestChange;

        private readonly WebApplication _backend;
        private Activity _activity;

        /// <summary>
        /// Counts the server's requests in flight from its own metrics.
        /// </summary>
        static RunningApp()
        {
            ServerRequests.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "Microsoft.AspNetCore.Hosting" && instrument.Name == "http.server.active_requests")
                    listener.EnableMeasurementEvents(instrument);
            };
            ServerRequests.SetMeasurementEventCallback<long>((instrument, change, tags, state) =>
            {
                System.Threading.Interlocked.Add(ref _requestsInFlight, (int)change);
                _lastRequestChange = DateTime.Now;
            });
            ServerRequests.Start();
        }

        /// <param name="link">A link the app is opened with instead of from the launcher.</param>
        public RunningApp(string data, string link = null)
        {
            var folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var dataFile = Path.Combine(folder, "data.json");
            File.WriteAllText(dataFile, data);

            // The server shares this process's thread pool, while the app blocks pool threads on
            // its calls to it; enough threads keep both going, as on a phone and a separate server.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            var port = FreePort();
            _backend = Backend.Start(port, dataFile);
            Environment.SetEnvironmentVariable("PARENTS_PROXY_URL", $"http://127.0.0.1:{port}/index.php/");

            Android.App.Application.DeviceDataDirectory = folder;
            // The device loads the installed package before it looks for the launcher activity.
            Assembly.Load("Parents.PRIRINO.Droid");
            Launch(link == null
                ? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher)
                : new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)));
        }

        public Store Store => _backend.Services.GetRequiredService<Store>();

        public static TextScreen Screen => TextScreen.Current;

        /// <summary>Takes the server away: the app's calls then fail as they do without a connection.</summary>
        public void StopServer() => _backend.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Closes the app and starts it again from the launcher (or with the given intent) on the
        /// same device.
        /// </summary>
        public void Restart(Intent launch = null)
        {
            _activity.Finish();
            Launch(launch ?? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher));
        }

        private void Launch(Intent intent)
        {
            _activity = new Instrumentation().StartActivitySync(intent);
            // A renderer builds the page of the shell's first tab when it shows the shell; the
            // renderer stand-in does not (yet), so the test does what it would.
            var shell = (Xamarin.Forms.Shell)Xamarin.Forms.Application.Current.MainPage;
            if (shell.CurrentPage == null)
                ((Xamarin.Forms.IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        }

        public string WaitFor(string text) => Screen.WaitFor(text, Timeout);

        /// <summary>
        /// The app answers on other threads: waits while <paramref name="pending"/> holds, at most the timeout
        /// (a collection that the app changes while <paramref name="pending"/> reads it counts as pending).
        /// </summary>
        public static void WaitWhile(Func<bool> pending)
        {
            var deadline = DateTime.Now + Timeout;
            while (Pending(pending) && DateTime.Now < deadline)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        private static bool Pending(Func<bool> pending)
        {
            try
            {
                return pending();
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }

        /// <summary>Waits until the server has had no request for half a second: the app's calls of the moment are answered.</summary>
        public static void WaitWhileTheServerIsBusy()
        {
            WaitWhile(() => _requestsInFlight > 0 || DateTime.Now - _lastRequestChange < TimeSpan.FromMilliseconds(500));
        }

        public void Type(string element, string text)
        {
            Screen.Render();
            Screen.Type(Screen.Number(element), text);
        }

        public void Tap(string element)
        {
            Screen.Render();
            Screen.Tap(Screen.Number(element));
        }

        /// <summary>Types one of the text screen's gesture commands for the element shown with the given text.</summary>
        public void Command(string command, string element)
        {
            Screen.Render();
            Screen.Command(string.Format(command, Screen.Number(element)));
            // A person's next gesture comes after the answers to this one.
            WaitWhileTheServerIsBusy();
        }

        public void LogIn(string email, string password)
        {
            WaitFor("Log in");
            Type("E-mail", email);
            Type("Password", password);
            Tap("Button: Log in");
        }

        public void Dispose()
        {
            _activity.Finish();
            // The calls that the app's last answers start still reach the server, so that nothing
            // of this app is left to fail on the next one. The server stays up for the calls that
            // come later still: a failed call is tried again seconds later, and its alert would
            // cover the next app's pages.
            WaitWhileTheServerIsBusy();
            // The screen is the device's: alerts and popups left open would cover the next app's pages.
            while (Screen.Render().StartsWith("== Alert", StringComparison.Ordinal) || Screen.Render().StartsWith("== Popup", StringComparison.Ordinal))
            {
                Screen.Back();
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
