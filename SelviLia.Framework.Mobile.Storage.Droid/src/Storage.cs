/*
 * Init registers FileSystem with the Xamarin.Forms DependencyService for later resolution.
 */
using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.Storage.Droid
{
    public class Storage
    {
        public static void Init()
        {
            DependencyService.Register<FileSystem>();
        }
    }
}
