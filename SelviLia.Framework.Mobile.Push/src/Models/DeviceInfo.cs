using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.Push.Models
{
    /// <summary>
    /// Describes one registered device. Platform uses the Xamarin.Forms TargetPlatform, not this
    /// library's DevicePlatform enum.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// The device unique ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The device manifactor ID along with the device ID
        /// This is only the original device registration ID for native platforms
        /// This data for Windows WNS will be the Channel URL
        /// </summary>
        public string RawRegistrationId { get; set; }

        /// <summary>
        /// The device platform technology.
        /// </summary>
        public TargetPlatform Platform { get; set; }
    }
}
