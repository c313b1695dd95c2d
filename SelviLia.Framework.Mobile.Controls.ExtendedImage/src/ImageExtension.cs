/*
 * Resolves bundled image names to platform paths. Android and iOS use the name as is. WinPhone and
 * Windows add a resolution folder chosen from IResolution, and any other platform gets an empty
 * string. Init must run first on Windows, which ExtendedImage does during static initialization.
 */
using System.IO;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SelviLia.Framework.Mobile.Controls.ExtendedImage
{
    using SelviLia.Framework.Mobile.Controls.ExtendedImage.Interfaces;
    using Xamarin.Forms;

    public class ImageExtension {
        private static int _resolution;

        /// <summary>
        /// Reads the resolution only on Windows platforms. It returns true so the call can
        /// initialize a static field.
        /// </summary>
        public static bool Init()
        {
            if (Device.OS == TargetPlatform.WinPhone || Device.OS == TargetPlatform.Windows)
            {
                _resolution = DependencyService.Get<IResolution>().Resolution;
            }
            return true;
        }

        public static string GetResourcePath(string resourceName)
        {
            switch (Device.OS)
            {
                case TargetPlatform.Android:
                case TargetPlatform.iOS:
                    return resourceName;
                case TargetPlatform.WinPhone:
                case TargetPlatform.Windows:
                    return CreatePathForWp(resourceName);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rooted paths are returned unchanged. For example, resolution 160 with "a.png" gives
        /// "Resources/Images/wxga/a.png". Any value other than 100 or 160, including 0 when Init
        /// has not run, selects "1080".
        /// </summary>
        private static string CreatePathForWp(string source)
        {
            if (Path.IsPathRooted(source))
                return source;
            string w;
            switch (_resolution)
            {
                case 100:
                    w = "wvga";
                    break;
                case 160:
                    w = "wxga";
                    break;
                default:
                    w = "1080";
                    break;
            }
            return $"Resources/Images/{w}/{source}";
        }
    }
}
