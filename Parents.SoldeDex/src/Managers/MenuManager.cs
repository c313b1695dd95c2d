/*
 * Drives what happens after login and at logout by listening for signals sent through
 * SignalDispatcher. RestartFrom chooses a path from the number of known organizations: with none
 * it shows an alert, with several it opens the organization picker, and with exactly one it sends
 * a ConnectToOrganizationSignal. When a connection succeeds, the manager records the organization
 * and checks the disclaimer; agreeing leads to a theme request built from the display DPI and
 * platform, and declining opens the disclaimer page. A loaded theme is applied through
 * ApplicationThemeManager, then the login tab is hidden and the home route is shown; logout
 * reverses this state.
 */
using System;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class MenuManager : BaseManager
    {
        /// <summary>
        /// Set to true when the connection succeeds and back to false on logout, both times on the
        /// container-registered instance.
        /// </summary>
        public bool IsConnectToOrganization { get; set; } = false;

        public OrganizationEntityViewModel Organization { get; set; }

        /// <summary>
        /// Resolved from the service container on every access instead of being cached.
        /// </summary>
        public ApplicationThemeManager ApplicationThemeManager =>
            ServiceContainerManager.Default.Resolve<ApplicationThemeManager>();

        /// <summary>
        /// These backing fields are static, so every MenuManager instance shares one set of menu
        /// layout values for the whole process.
        /// </summary>
        private static bool _isBottomMenuIcon;
        private static string _icon;
        private static Xamarin.Forms.GridLength _gridWidthFirst;
        private static Xamarin.Forms.GridLength _gridWidthSecond;
        private static Xamarin.Forms.LayoutOptions _layoutOption;

        public static bool IsBottomMenuIcon
        {
            set => _isBottomMenuIcon = value;
            get => _isBottomMenuIcon;
        }

        public static string Icon
        {
            set => _icon = value;
            get => _icon;
        }

        public static Xamarin.Forms.GridLength GridWidthFirst
        {
            set => _gridWidthFirst = value;
            get => _gridWidthFirst;
        }

        public static Xamarin.Forms.GridLength GridWidthSecond
        {
            set => _gridWidthSecond = value;
            get => _gridWidthSecond;
        }

        public static Xamarin.Forms.LayoutOptions LayoutOptions
        {
            set => _layoutOption = value;
            get => _layoutOption;
        }

        /// <summary>
        /// Returns true only when exactly one organization exists and its connection signal was
        /// sent. With no organizations it shows an alert and returns false. With, for example,
        /// three organizations it starts navigating to "/OrganizationView" without awaiting and
        /// returns false.
        /// </summary>
        public bool RestartFrom()
        {
            var organizations = ServiceContainerManager.Default.Resolve<OrganizationManager>().Organizations;
            if (organizations == null || !organizations.Any())
            {
                ViewManager.ShowAlert(String.Empty, AppResourcesService.Instance.GetValue("OrganizationNon"), AppResourcesService.Instance.GetValue("Ok"));
            }
            else if (organizations.Count > 1)
            {
                NavigationService.GetInstance().GoToAsync("/OrganizationView");
            }
            else
            {
                SignalDispatcher.SendSignal(new ConnectToOrganizationSignal(organizations.First()));
                return true;
            }

            return false;
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void LoginSignalSuccess(ConnectToOrganizationSignal signal)
        {
            // The disclaimer check below reads ParentManager.ParentProfile.Id, so the parent
            // profile must already be loaded before a connection signal is sent.
            Organization = signal.Organization;
            IsConnectToOrganization = true;
            SignalDispatcher.SendSignal(new IsAgreeDisclaimerSignal(ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id));

        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void IsAgreeDisclaimerOnSuccess(IsAgreeDisclaimerSignal signal)
        {
            // Response.Data is the agreement flag; only true continues on to loading the theme.
            if (signal.Response.Data)
            {
                SignalDispatcher.SendSignal(new GetThemeSignal(DependencyService.Get<Interfaces.IDisplayManager>().GetDisplayDPI(), Device.RuntimePlatform));
            }
            else
            {
                // This check prevents a second DisclaimerView from being pushed when the check
                // runs while that page is already showing.
                if (NavigationService.GetInstance().GetCurrentPage().GetType() != typeof(DisclaimerView))
                {
                    NavigationService.GetInstance().GoToAsync("/DisclaimerView");
                }
            }
        }

        [SignalListener(ExecutionStage.OnFail, true)]
        private void IsAgreeDisclaimerOnFail(IsAgreeDisclaimerSignal signal)
        {
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void LogoutSignalSuccess(LogoutSignal signal)
        {
            // Resets the service's base URL and credentials before navigating, so later calls do
            // not reuse the organization session.
            NannyService.ResetBaseUrl();
            NannyService.ResetCredentials();
            // Goes through the container instance rather than this, so the flag changes on the
            // registered MenuManager.
            ServiceContainerManager.Default.Resolve<MenuManager>().IsConnectToOrganization = false;
            if (NavigationService.GetInstance().FindByName("LoginTab") is BaseShellItem loginTab)
            {
                loginTab.IsVisible = true;
            }

            // The tabs are popped to their roots and the absolute "///" route is shown, so back
            // navigation cannot return to organization pages.
            NavigationService.GetInstance().ClearNavigationStack();
            // The "///" absolute route replaces the current shell location with LoginView.
            NavigationService.GetInstance().GoToAsync($"///LoginView");
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void GetThemeSignalOnSignal(GetThemeSignal signal)
        {
            // The server call runs in the BeforeMainEntry stage, and its result is stored on the
            // signal so GetThemeSignalOnSuccess can read it.
            signal.Theme = NannyService.GetTheme(signal.DPIId, signal.Platform);
        }

        [SignalListener(ExecutionStage.OnFail, true)]
        private void GetThemeSignalOnFail(GetThemeSignal signal)
        {
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetThemeSignalOnSuccess(GetThemeSignal signal)
        {
            // A theme counts as usable only when SideMenuText is present; each color is then
            // applied only if the server sent it.
            if (signal.Theme?.SideMenuText != null)
            {
                if (signal.Theme.MainColor != null)
                {
                    ApplicationThemeManager.SetMainColor(
                        signal.Theme.MainColor.R,
                        signal.Theme.MainColor.G,
                        signal.Theme.MainColor.B);
                }

                ApplicationThemeManager.SetHomeNavBarText(signal.Theme.SideMenuText.Text);
                ApplicationThemeManager.SetLogo(signal.Theme.Logo);
                ApplicationThemeManager.SetAboutLogo(signal.Theme.AboutLogo);
                if (signal.Theme.AboutBackgroundColor != null)
                {
                    ApplicationThemeManager.SetAboutBackgroundColor(
                        signal.Theme.AboutBackgroundColor.R,
                        signal.Theme.AboutBackgroundColor.G,
                        signal.Theme.AboutBackgroundColor.B);
                }

                if (signal.Theme.AboutTextColor != null)
                {
                    ApplicationThemeManager.SetAboutTextColor(
                        signal.Theme.AboutTextColor.R,
                        signal.Theme.AboutTextColor.G,
                        signal.Theme.AboutTextColor.B);
                }
            }
            else
            {
                // Without a usable theme, the defaults are restored only for the "Default" brand;
                // any other brand keeps its current theme.
                if (Registration.Brand.Equals("Default"))
                {
                    ApplicationThemeManager.SetDefault();
                }
            }

            // The login tab is hidden whether or not a theme was applied, and then the shell moves
            // to the "//HomeView" route.
            if (NavigationService.GetInstance().FindByName("LoginTab") is BaseShellItem loginTab)
            {
                loginTab.IsVisible = false;
            }

            NavigationService.GetInstance().GoToAsync($"//HomeView");
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void GetAboutSignalOnSignal(GetAboutSignal signal)
        {
            // Fills signal.About with the service result so the sender can read it.
            signal.About = NannyService.GetAbout();
        }
    }
}
