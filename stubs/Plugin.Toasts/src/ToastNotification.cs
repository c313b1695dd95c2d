// Stand-in for Plugin.Toasts (IToastNotificator, NotificationOptions, ToastNotification): the device's
// notifications; the ones delivered and not cancelled are kept, oldest first.
using System.Collections.Generic;
using Android.App;

namespace Plugin.Toasts
{
    public class NotificationOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }
    }

    public interface IToastNotificator
    {
        void Notify(NotificationOptions options);

        void CancelAllDelivered();
    }

    public class ToastNotification : IToastNotificator
    {
        private static readonly List<NotificationOptions> _delivered = new List<NotificationOptions>();

        public static void Init(Activity activity)
        {
        }

        /// <summary>
        /// Only records the options in a list; the real plugin shows them as a device notification.
        /// </summary>
        public void Notify(NotificationOptions options)
        {
            lock (_delivered)
            {
                _delivered.Add(options);
            }
        }

        public void CancelAllDelivered()
        {
            lock (_delivered)
            {
                _delivered.Clear();
            }
        }
    }
}
