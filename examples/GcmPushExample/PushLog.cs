/*
 * Prints the push example's signals and turns each into a one-shot task that Program can wait on.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling.Attributes;

namespace GcmPushExample
{
    /// <summary>
    /// Listens to the push signals of SelviLia.Framework.Mobile.Push.DroidGcm, prints them and lets the example wait for them.
    /// </summary>
    public class PushLog
    {
        public static PushLog Current { get; } = new PushLog();

        /// <summary>
        /// TrySetResult keeps the first value: a later registration or push is still printed but
        /// leaves the task unchanged.
        /// </summary>
        private readonly TaskCompletionSource<DeviceInfo> _registered = new TaskCompletionSource<DeviceInfo>();
        private readonly TaskCompletionSource<NotificationBase> _received = new TaskCompletionSource<NotificationBase>();

        /// <summary>
        /// TextWriter.Null until Program sets Output, so lines written before that are dropped.
        /// </summary>
        public TextWriter Output { get; set; } = TextWriter.Null;

        /// <summary>
        /// Each read makes a new wait with its own 10-second timeout counted from that read; on
        /// timeout the wait fails with TimeoutException and the source stays pending.
        /// </summary>
        public Task<DeviceInfo> Registered => _registered.Task.WaitAsync(TimeSpan.FromSeconds(10));

        public Task<NotificationBase> Received => _received.Task.WaitAsync(TimeSpan.FromSeconds(10));

        [SignalListener]
        private void OnRegistered(DeviceRegisteredSignal signal)
        {
            Output.WriteLine($"registered     -> device {signal.Device.Id}, token {signal.Device.RawRegistrationId}");
            _registered.TrySetResult(signal.Device);
        }

        [SignalListener]
        private void OnReceived(PushReceivedSignal signal)
        {
            Output.WriteLine($"push received  -> {signal.Notification.Text}");
            _received.TrySetResult(signal.Notification);
        }
    }
}
