/*
 * Platform hook that sets the status bar to a given Xamarin.Forms color.
 */
using Xamarin.Forms;

namespace Parents.SoldeDex.Interfaces
{
    public interface IThemeManager
    {
        void ChangeStatusBarColor(Color color);
    }
}
