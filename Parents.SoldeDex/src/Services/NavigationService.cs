/*
 * Wraps Xamarin.Forms Shell.Current navigation behind one shared instance, so every call acts on
 * the Shell that is current at call time. Page lookups search the navigation stack by exact
 * runtime type. GetRefreshablePages adds the on-screen page to that stack, which lets
 * RefreshDataService reach every open page of a given interface.
 */
using Common.SoldeDex.Services;
using Parents.SoldeDex.Interfaces;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parents.SoldeDex.Services
{
    public class NavigationService
    {
        /// <summary>
        /// Created lazily by GetInstance; the private constructor leaves that method as the only
        /// way to get an instance.
        /// </summary>
        private static NavigationService _instance;
        private NavigationService()
        {

        }

        public static NavigationService GetInstance()
        {
            if (_instance is null)
            {
                _instance = new NavigationService();
            }

            return _instance;
        }

        public async Task GoToAsync(string view)
        {
            await Shell.Current.GoToAsync(view);
        }

        public async Task GoToIfNotInitAsync(Type viewType, string view)
        {
            // Matches on exact runtime type, so a subclass of viewType does not count, and null
            // stack entries are skipped.
            var page = GetNavigationStack().FirstOrDefault(p => p?.GetType() == viewType);

            if (page is null)
            {
                // The busy indicator is raised only when navigation actually happens and is not
                // lowered here; if a page of that type is already open, the call does nothing.
                ActivityIndicatorService.Instance.IsBusy = true;
                await Shell.Current.GoToAsync(view);
            }
        }

        public void SendBackButtonPressed()
        {
            Shell.Current.SendBackButtonPressed();
        }

        public void RemovePage(Page page)
        {
            // The Contains check makes removing a page that is not on the stack a no-op.
            if (Shell.Current.Navigation.NavigationStack.Contains(page))
            {
                Shell.Current.Navigation.RemovePage(page);
            }
        }

        public Page GetPage(Type pageType)
        {
            // Returns the first page whose runtime type equals pageType exactly, or null when none
            // matches.
            if (Shell.Current.Navigation.NavigationStack.Any(p => p?.GetType() == pageType))
            {
                return Shell.Current.Navigation.NavigationStack.FirstOrDefault(p => p?.GetType() == pageType);
            }
            return null;
        }

        public Page GetCurrentPage()
        {
            return Shell.Current.CurrentPage;
        }

        public object FindByName(string element)
        {
            return Shell.Current.FindByName(element);
        }

        public IEnumerable<Page> GetNavigationStack()
        {
            return Shell.Current.Navigation.NavigationStack;
        }

        /// <summary>
        /// Open pages of type T: the pushed pages and the page on screen (a tab's root page is not
        /// on the navigation stack).
        /// </summary>
        public IEnumerable<T> GetRefreshablePages<T>() where T : IRefreshablePage
        {
            // Distinct stops the on-screen page from appearing twice when it is also the top of
            // the stack: stack [A, B] with B showing gives A, B. ToList fixes the result at call
            // time.
            return GetNavigationStack().Append(GetCurrentPage()).Where(p => p != null).Distinct().OfType<T>().ToList();
        }

        public async Task PopToRootAsync()
        {
            await Shell.Current.Navigation.PopToRootAsync();
        }

        public async Task PopAsync()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        public object GetCurrentNavigationBindingContext()
        {
            return Shell.Current.BindingContext;
        }

        public void ClearNavigationStack()
        {
            // The Shell's first logical child is treated as the tab bar; when there is none,
            // nothing is popped.
            var tabBarPage = Shell.Current.LogicalChildren.FirstOrDefault();

            if (tabBarPage != null)
            {
                foreach (var tabPage in tabBarPage.LogicalChildren)
                {
                    // Only Tab children are popped to their root, and each pop is started without
                    // waiting for it to finish.
                    if (tabPage is Tab)
                    {
                        ((Tab)tabPage).Navigation.PopToRootAsync();
                    }
                }
            }
        }
    }
}
