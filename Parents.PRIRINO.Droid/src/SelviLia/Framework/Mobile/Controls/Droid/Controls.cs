using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.Controls.Droid
{
    /// <summary>
    /// Android side of the SelviLia controls.
    /// </summary>
    public static class Controls
    {
        public static void Init()
        {
            // Call once at startup, before an ExtendedImage asks DependencyService for its
            // image loader.
            DependencyService.Register<ImageSourceProvider>();
        }
    }
}
