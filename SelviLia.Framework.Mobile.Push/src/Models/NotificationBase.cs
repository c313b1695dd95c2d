/*
 * Notification payload with text plus extra parameters keyed by string.
 */
using System.Collections.Generic;

namespace SelviLia.Framework.Mobile.Push.Models
{
    public class NotificationBase
    {
        public NotificationBase()
        {
            // Starts as an empty dictionary, so callers can add entries without creating it first.
            AdditionalParameters = new Dictionary<string, object>();
        }

        private NotificationState State { get; set; }
        public string Text { get; set; }
        public IDictionary<string, object> AdditionalParameters { get; set; }
    }
}
