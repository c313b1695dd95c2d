/*
 * Applies colour, text and logo settings to the running Xamarin.Forms app. Colour setters take
 * channels on a 0–255 scale and divide each by 255 to build a Color on the 0–1 scale Xamarin.Forms
 * uses. Colours and the home navigation bar text are written into Application.Current.Resources
 * under fixed keys, and logos are passed to static methods on the login and about view models.
 * SetDefault runs every setter once with fixed values, so it can reset the theme.
 */
using Common.SoldeDex.Enums;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class ApplicationThemeManager
    {
        public RootApplications RootApplication { get; set; }

        public void SetMainColor(double r, double g, double b)
        {
            // Each channel is divided by 255, so the default 0, 163, 218 becomes roughly 0, 0.639
            // and 0.855.
            var color = new Color(r / 255.0d, g / 255.0d, b / 255.0d);

            // One colour is written to five resource keys, so all of them change together on every
            // call.
            Application.Current.Resources["TitleBackgroundColor"] = color;
            Application.Current.Resources["TextColorTheme"] = color;
            Application.Current.Resources["ButtonBackgroundColor"] = color;
            Application.Current.Resources["SideMenuBackgroundColor"] = color;
            Application.Current.Resources["ThemeColor"] = color;

            // Get returns null when no platform implementation is registered, and then the status
            // bar step is skipped.
            DependencyService.Get<IThemeManager>(DependencyFetchTarget.GlobalInstance)?.ChangeStatusBarColor(color);
        }

        public void SetAboutBackgroundColor(double r, double g, double b)
        {
            var color = new Color(r / 255.0d, g / 255.0d, b / 255.0d);

            Application.Current.Resources["AboutBackgroundColor"] = color;
        }

        public void SetAboutTextColor(double r, double g, double b)
        {
            var color = new Color(r / 255.0d, g / 255.0d, b / 255.0d);

            Application.Current.Resources["AboutTextColor"] = color;
        }

        public void SetHomeNavBarText(string navBarText)
        {
            Application.Current.Resources["MenuSoldeDex"] = navBarText;
        }

        public void SetLogo(string logo)
        {
            // A null or empty logo returns before the view model is called, so the logo already
            // set stays in place.
            if (string.IsNullOrEmpty(logo))
            {
                return;
            }

            LoginViewModel.SetLogo(logo);
        }

        public void SetAboutLogo(string logo)
        {
            if (string.IsNullOrEmpty(logo))
            {
                return;
            }

            AboutViewModel.SetLogo(logo);
        }

        public void SetDefault()
        {
            SetMainColor(0.0d, 163.0d, 218.0d);
            SetHomeNavBarText("soldedex");
            SetLogo("logo");
            SetAboutLogo("logo");
            SetAboutBackgroundColor(255.0d, 255.0d, 255.0d);
            SetAboutTextColor(140.0d, 140.0d, 140.0d);
        }
    }
}
