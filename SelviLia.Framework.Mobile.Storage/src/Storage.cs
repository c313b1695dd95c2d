/*
 * Exposes the platform IFileSystem, resolved from Xamarin.Forms DependencyService on every
 * property access.
 */
using SelviLia.Framework.Mobile.Storage.Interfaces;
using Xamarin.Forms;
namespace SelviLia.Framework.Mobile.Storage
{
    public class Storage
    {       
        public static IFileSystem FileSystem => DependencyService.Get<IFileSystem>();
    }
}
