/*
 * A menu entry with no view of its own. When it initializes, it asks the user to confirm. If they
 * agree, it signs out, broadcasts a LogoutSignal, and marks the status as logged out. It also
 * restores the default theme when the brand is "Default".
 */
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using System;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using SelviLia.Framework.Mobile.Signaling;

namespace Parents.SoldeDex.ViewModels
{
    public class LogoutViewModel : BaseMenuViewModel, IViewLessViewModel
    {
        public LogoutViewModel()
            : base(AppResourcesService.Instance.GetValue("LogoutTitle"), AppResourcesService.Instance.GetValue("LogoutTitle"))
        {

        }

        public override async void OnInitialize()
        {
            if (await ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("LogoutMessage"),
                AppResourcesService.Instance.GetValue("Ok"),
                AppResourcesService.Instance.GetValue("Cancel")))
            {
                Logout();
            }

            // Busy is cleared whether the user confirmed or cancelled.
            IsBusy = false;
        }

        public void Logout()
        {
            AutoLoginManager.SignOut();

            SignalDispatcher.SendSignal(new LogoutSignal());

            LoginStatusHelper.Status = LoginStatusHelper.LoginStatus.UnLogin;
            
            // Only the "Default" brand resets its theme on logout.
            if (Registration.Brand.Equals("Default"))
            {
                ApplicationThemeManager.SetDefault();
            }
        }
    }
}
