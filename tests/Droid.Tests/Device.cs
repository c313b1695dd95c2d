/*
 * Gives each device test its own data folder, a cleared default service container, a launched
 * TestActivity and a signal dispatcher registered into that container. The dispatcher's listeners
 * are this class's attribute-marked methods, which feed Received. A test calls Signal<T> to get a
 * task that completes with the first signal of type T, whether the test asks before or after the
 * signal arrives. Dispose finishes the activities and removes the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Signaling.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Droid.Tests
{
    /// <summary>The test app's launcher activity: it starts Forms and keeps the intents it is given.</summary>
    public class TestActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Static, so it collects intents from every activity instance in the process in arrival
        /// order: launch intents in OnCreate and later ones in OnNewIntent.
        /// </summary>
        public static readonly List<Intent> Intents = new List<Intent>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            Intents.Add(Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            Intents.Add(intent);
        }
    }

    /// <summary>A fresh stand-in device with the test app running and a dispatcher whose signals the test awaits.</summary>
    public abstract class DeviceTest : IDisposable
    {
        private readonly Dictionary<Type, TaskCompletionSource<object>> _signals = new Dictionary<Type, TaskCompletionSource<object>>();

        protected DeviceTest()
        {
            Android.App.Application.DeviceDataDirectory = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N"));
            // Cleared before this test's dispatcher is registered below, so services from an
            // earlier test do not carry into this one.
            ServiceContainerManager.Default = null;
            Activity = new Instrumentation().StartActivitySync(new Intent(Intent.ActionMain));
            var dispatcher = new SignalDispatcher(new InlineUi());
            dispatcher.InitializeListeners(this);
            ServiceContainerManager.Default.Register(dispatcher);
        }

        protected Activity Activity { get; }

        protected Task<T> Signal<T>() where T : class
        {
            lock (_signals)
            {
                // Signal and Received share one completion source per signal type under the lock,
                // so a signal that arrives before the test asks for it is still seen.
                if (!_signals.TryGetValue(typeof(T), out var source))
                {
                    _signals[typeof(T)] = source = new TaskCompletionSource<object>();
                }
                // The wait is capped at ten seconds, after which the returned task fails with a
                // TimeoutException instead of hanging the test.
                return source.Task.ContinueWith(t => (T)t.Result).WaitAsync(TimeSpan.FromSeconds(10));
            }
        }

        private void Received(object signal)
        {
            lock (_signals)
            {
                if (!_signals.TryGetValue(signal.GetType(), out var source))
                {
                    _signals[signal.GetType()] = source = new TaskCompletionSource<object>();
                }
                // TrySetResult keeps only the first signal of each type, and later signals of that
                // type are ignored.
                source.TrySetResult(signal);
            }
        }

        [SignalListener]
        protected void OnPush(PushReceivedSignal signal) => Received(signal);

        [SignalListener]
        protected void OnRegistered(DeviceRegisteredSignal signal) => Received(signal);

        public void Dispose()
        {
            foreach (var activity in Instrumentation.RunningActivities)
            {
                activity.Finish();
            }
            if (Directory.Exists(Android.App.Application.DeviceDataDirectory))
            {
                Directory.Delete(Android.App.Application.DeviceDataDirectory, true);
            }
        }

        /// <summary>
        /// Runs UI actions at once on the calling thread, so listeners run inline with the send.
        /// </summary>
        private class InlineUi : IUIManager
        {
            public void Sync(Action action) => action();

            public TResult Sync<TResult>(Func<TResult> action) => action();
        }
    }
}
