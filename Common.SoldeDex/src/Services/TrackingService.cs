using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Essentials;

namespace Common.SoldeDex.Services
{
    /// <summary>
    /// Error tracking. The tracking service behind it is outside code, so the errors it is given
    /// are kept here (and written to the debug log) together with the key it was started with.
    /// </summary>
    public sealed class TrackingService
    {
        private static TrackingService _instance;
        public static TrackingService Instance => _instance ?? (_instance = new TrackingService());

        private readonly List<KeyValuePair<Exception, Dictionary<string, string>>> _errors = new List<KeyValuePair<Exception, Dictionary<string, string>>>();

        private string _appKey;
        private DevicePlatform _platform;

        public IReadOnlyList<KeyValuePair<Exception, Dictionary<string, string>>> Errors
        {
            get
            {
                lock (_errors)
                    return _errors.ToArray();
            }
        }

        private TrackingService()
        {
        }

        public void Initialize(string appKey, DevicePlatform platform)
        {
            _appKey = appKey;
            _platform = platform;
        }

        public void TrackError(Exception exception, Dictionary<string, string> properties)
        {
            lock (_errors)
                _errors.Add(new KeyValuePair<Exception, Dictionary<string, string>>(exception, properties));
            Debug.WriteLine($"[{_appKey} {_platform}] {exception}");
        }
    }
}
