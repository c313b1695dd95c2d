/*
 * A single lazily created instance holds one IsBusy flag. Views bind to it through
 * PropertyChanged, which is raised only when the flag actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.SoldeDex.Services
{
    /// <summary>
    /// The app-wide busy flag behind the activity indicator.
    /// </summary>
    public sealed class ActivityIndicatorService : INotifyPropertyChanged
    {
        private static ActivityIndicatorService _instance;
        /// <summary>
        /// The constructor is private, so Instance is the only way to get the service, and all
        /// bindings share the same flag.
        /// </summary>
        public static ActivityIndicatorService Instance => _instance ?? (_instance = new ActivityIndicatorService());

        private bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Setting true twice in a row raises only one event.
                if (_isBusy == value)
                    return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        private ActivityIndicatorService()
        {
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
