using Parents.Base.Droid;
using Parents.SoldeDex.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(DisplayManager))]
namespace Parents.Base.Droid
{
    /// <summary>
    /// The display metrics of the device. The DPI is Android's density in dots per inch (160
    /// mdpi, 320 xhdpi ...), which the theme request passes on so the server picks the logo size.
    /// </summary>
    public class DisplayManager : IDisplayManager
    {
        // Android's baseline density: a density of 1 is 160 dpi.
        private const int DensityDefault = 160;

        public float GetDisplayDensity()
        {
            return (float) DeviceDisplay.MainDisplayInfo.Density;
        }

        public int GetDisplayDPI()
        {
            return (int) (DeviceDisplay.MainDisplayInfo.Density * DensityDefault);
        }
    }
}
