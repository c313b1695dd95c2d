// Stand-in for Rg.Plugins.Popup (IPopupNavigation, PopupNavigation): the popup stack above the app's pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, the top one last.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly Lazy<IPopupNavigation> _instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => _instance.Value;
    }

    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack.ToList();

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Contains(page))
                throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before pushing it again.");

            // The page is on the stack before anything is awaited, so a caller that does not
            // await still finds it there.
            _popupStack.Add(page);
            // The popup sits in the app's window, so it takes the app's resources.
            page.Parent = Application.Current;
            page.PreparingAnimation(animate);
            page.SendAppearing();
            await page.AppearingAnimation(animate);
        }

        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
                throw new InvalidOperationException("No page in the popup stack.");

            return RemovePageAsync(_popupStack[_popupStack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
                throw new InvalidOperationException("No page in the popup stack.");

            foreach (var page in _popupStack.AsEnumerable().Reverse().ToList())
                await RemovePageAsync(page, animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_popupStack.Contains(page))
                throw new InvalidOperationException("The page is not in the popup stack.");

            // Off the stack at once, so a second pop that is not awaited takes the next page.
            _popupStack.Remove(page);
            await page.DisappearingAnimation(animate);
            page.SendDisappearing();
            page.DisposingAnimation(animate);
            page.Parent = null;
        }
    }
}
