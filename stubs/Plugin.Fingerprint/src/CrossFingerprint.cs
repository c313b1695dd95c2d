// Stand-in for Plugin.Fingerprint (CrossFingerprint): this device has no biometric sensor unless one
// is installed with InstallSensor; the sensor is asked with the app's prompt and accepts or refuses.
using System;
using System.Threading.Tasks;
using Android.App;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        private static readonly DeviceFingerprint _current = new DeviceFingerprint();

        public static IFingerprint Current => _current;

        // The activity the prompt is shown over.
        public static void SetCurrentActivityResolver(Func<Activity> resolver)
        {
            _current.ActivityResolver = resolver;
        }

        // Gives the device a sensor: it receives each prompt and returns whether the finger is
        // accepted. Null takes the sensor away.
        public static void InstallSensor(Func<AuthenticationRequestConfiguration, bool> sensor)
        {
            _current.Sensor = sensor;
        }
    }

    internal class DeviceFingerprint : IFingerprint
    {
        public Func<Activity> ActivityResolver { get; set; }

        public Func<AuthenticationRequestConfiguration, bool> Sensor { get; set; }

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(Sensor != null);
        }

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            var sensor = Sensor;
            FingerprintAuthenticationResultStatus status = sensor == null
                ? FingerprintAuthenticationResultStatus.NotAvailable
                : sensor(authRequestConfig) ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed;
            return Task.FromResult(new FingerprintAuthenticationResult { Status = status });
        }
    }
}
