using System.Globalization;
using System.Resources;

namespace Parents.SoldeDex.Resources
{
    /// <summary>
    /// Texts of the Pririno brand: the neutral AppResources texts under this brand's own culture.
    /// </summary>
    public class PririnoAppResources
    {
        public static ResourceManager ResourceManager => AppResources.ResourceManager;

        public static CultureInfo Culture { get; set; }
    }
}
