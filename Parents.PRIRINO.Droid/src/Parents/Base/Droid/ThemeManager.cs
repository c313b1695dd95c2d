using Parents.Base.Droid;
using Parents.SoldeDex.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(ThemeManager))]
namespace Parents.Base.Droid
{
    /// <summary>
    /// Colours the status bar of the running activity with the theme colour.
    /// </summary>
    public class ThemeManager : IThemeManager
    {
        public void ChangeStatusBarColor(Color color)
        {
            Xamarin.Essentials.Platform.CurrentActivity.Window.SetStatusBarColor(color.ToAndroid());
        }
    }
}
