/*
 * Default parser that maps a Firebase message or an Intent bundle to a NotificationBase, copying
 * every data entry into AdditionalParameters as a string.
 */
using Android.OS;
using Firebase.Messaging;
using SelviLia.Framework.Mobile.Push.DroidFcm.Interfaces;
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.DroidFcm.Utils
{
    internal class DefaultPushParser : IPushParser
    {
        public NotificationBase Parse(RemoteMessage remoteMessage)
        {
            // The text comes from the notification payload's body, so data-only messages leave it
            // null.
            var result = new NotificationBase {Text = remoteMessage.GetNotification()?.Body};

            var dict = remoteMessage.Data;
            foreach (var key in dict.Keys)
            {
                string data;
                dict.TryGetValue(key, out data);
                result.AdditionalParameters[key] = data;
            }

            return result;
        }

        public NotificationBase Parse(Bundle data)
        {
            // Bundles have no notification part, so the text is read from a "message" extra, which
            // the loop below also copies.
            var text = data.GetString("message");
            var result = new NotificationBase {Text = text};

            foreach (var key in data.KeySet())
            {
                // Non-string extras are stored through ToString, and null values stay null.
                result.AdditionalParameters[key] = data.Get(key)?.ToString();
            }

            return result;
        }
    }
}
