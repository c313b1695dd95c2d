/*
 * Settings for IPushManager.Configure: an Android GCM project ID and a WNS channel name.
 */
namespace SelviLia.Framework.Mobile.Push.Models
{
    public class PushNotificationSettings
    {
        public string AndroidGcmProjectId { get; set; }

        /// <summary>
        /// WNS Channel Name
        /// </summary>
        public string WinPhoneChannelName { get; set; }
    }
}
