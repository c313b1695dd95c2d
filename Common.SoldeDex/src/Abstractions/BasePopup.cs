using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Common.SoldeDex.Abstractions
{
    /// <summary>
    /// Base of the app's popups: a popup page that puts itself on the popup stack.
    /// </summary>
    public class BasePopup : PopupPage
    {
        public Task ShowAsync(bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(this, animate);
        }
    }
}
