/*
 * Runs the GCM push example with its own data folder. It checks that the message reached the app's
 * push log and that the posted notification carries the example's title and the message text. The
 * folder is deleted even if an assertion fails.
 */
using System;
using System.IO;
using Android.App;
using GcmPushExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Examples.Tests
{
    public class GcmPushExampleTests
    {
        [Fact]
        public void MessageToTheRegisteredAppInTheBackgroundReachesItAndIsNotified()
        {
            Android.App.Application.DeviceDataDirectory = Path.Combine(Path.GetTempPath(), "gcm-example-tests-" + Guid.NewGuid().ToString("N"));
            try
            {
                var posted = GcmPushExample.Program.Run();

                Assert.Equal("Hello from GCM", PushLog.Current.Received.Result.Text);
                Assert.Equal("GCM push example", posted.Extras.GetString(Notification.ExtraTitle));
                Assert.Equal("Hello from GCM", posted.Extras.GetString(Notification.ExtraText));
            }
            finally
            {
                Directory.Delete(Android.App.Application.DeviceDataDirectory, true);
            }
        }
    }
}
