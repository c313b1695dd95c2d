/*
 * Gives a few SoldeDex texts as static properties, each read by key from the shared AppResources
 * manager under this class's Culture.
 */
using System.Globalization;
using System.Resources;

namespace Parents.SoldeDex.Resources
{
    /// <summary>
    /// Texts of the SoldeDex brand: the neutral AppResources texts under this brand's own culture.
    /// </summary>
    public class SoldeDexAppResources
    {
        public static ResourceManager ResourceManager => AppResources.ResourceManager;

        /// <summary>
        /// While Culture is null, GetString falls back to the current UI culture; once set, every
        /// text below comes in that culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property looks its key up again on every read, so a changed Culture shows at once;
        /// a key with no entry gives null.
        /// </summary>
        public static string CancelledCare => ResourceManager.GetString("CancelledCare", Culture);

        public static string PlacementRequests => ResourceManager.GetString("PlacementRequests", Culture);

        public static string CareMoments => ResourceManager.GetString("CareMoments", Culture);

        public static string PreferredPlacement => ResourceManager.GetString("PreferredPlacement", Culture);

        public static string HttpStatusCode_NoConnection => ResourceManager.GetString("HttpStatusCode_NoConnection", Culture);

        public static string AllAvailable => ResourceManager.GetString("AllAvailable", Culture);
    }
}
