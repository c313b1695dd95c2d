/*
 * Shows the parent profile held by ParentManager and opens the pages that change it. Biometric
 * log-in is turned on only after the typed password matches the one kept in NannyService, the
 * device reports fingerprint support and the user passes the prompt; the email and password then
 * go to AutoLoginManager. The enabled state is worked out from AutoLoginManager and the profile
 * email, not stored here, so it is re-raised after every change. OnInitialize reloads the profile
 * from the manager and clears the busy flag.
 */
using System.Linq;
using System.Windows.Input;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.ViewModels.Entities;
using Parents.SoldeDex.Views.Popups;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Services;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Utils.Validations;
using SelviLia.Framework.Ui.Commands;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// The parent's own profile as the server sent it, the way to the pages that change it, and the
    /// switch for biometric log-in (switched on with the current password).
    /// </summary>
    public class ParentProfileViewModel : BaseMenuViewModel
    {
        private UserEntityViewModel _parentProfile;
        /// <summary>
        /// The password typed to switch biometrics on; cleared once they are enabled.
        /// </summary>
        private string _password;

        public ParentProfileViewModel() : base(AppResourcesService.Instance.GetValue("ParentProfileTitle"), AppResourcesService.Instance.GetValue("ParentProfileTitle"))
        {
            PasswordValidationManager = new ValidationManager();
            // The extra validator compares the typed Password with NannyService.UserPassword when
            // it runs, so it always uses the current values; on mismatch its error text is shown.
            PasswordValidationManager.AddOtherValidator(new CompareStringsValidator
            {
                Error = AppResourcesService.Instance.GetValue("ValidationCompareCurrentPassword")
            }, x => x.Validate(Password, ServiceContainerManager.Default.Resolve<NannyService>().UserPassword));
        }

        /// <summary>
        /// Resolved on every access, so the profile, email and cities come from the current
        /// manager.
        /// </summary>
        public ParentManager ParentManager => ServiceContainerManager.Default.Resolve<ParentManager>();

        public UserEntityViewModel ParentProfile
        {
            get => _parentProfile;
            set
            {
                if (Equals(_parentProfile, value))
                {
                    return;
                }
                _parentProfile = value;
                OnPropertyChanged();
                // Photo is derived from ParentProfile, so it is raised too.
                OnPropertyChanged(nameof(Photo));
            }
        }

        public string Email => ParentManager.ParentProfileEmail;

        public string Photo => ParentProfile?.Photo;

        public string Password
        {
            get => _password;
            set
            {
                // string.Equals compares ordinally; two nulls count as equal, so no change is
                // raised.
                if (string.Equals(_password, value))
                {
                    return;
                }
                _password = value;
                OnPropertyChanged();
            }
        }

        public ValidationManager PasswordValidationManager { get; }

        /// <summary>
        /// On while biometric log-in is set up for this parent; turning it off forgets the stored
        /// credentials.
        /// </summary>
        public bool IsBiometricAuthEnabled
        {
            // On only for this parent's email: biometrics set up for another email read as off
            // here.
            get => AutoLoginManager.IsBiometricEnabled && string.Equals(AutoLoginManager.BiometricUserEmail, Email);
            set
            {
                if (IsBiometricAuthEnabled == value)
                {
                    return;
                }
                // Turning the switch on does nothing but notify, and the getter still reads false,
                // so enabling goes through EnableBiometricAuthCommand with the password.
                if (!value)
                {
                    AutoLoginManager.DisableBiometricAuth();
                }
                OnPropertyChanged();
            }
        }

        public ICommand EnableBiometricAuthCommand => new DelegateCommand(OnEnableBiometricAuth);

        public ICommand UpdateProfileCommand => new DelegateCommand(o => NavigationService.GetInstance().GoToAsync("/UpdateParentProfileView"));

        public ICommand ChangePasswordCommand => new DelegateCommand(o => NavigationService.GetInstance().GoToAsync("/ChangePasswordView"));

        public ICommand ContactPersonsCommand => new DelegateCommand(o => NavigationService.GetInstance().GoToAsync("/ContactPersonsView"));

        public ICommand UpdateChildrenAddressesCommand => new DelegateCommand(OnUpdateChildrenAddresses);

        /// <summary>
        /// Runs each time the page appears, so changes saved on the pages opened from here show.
        /// </summary>
        public void OnInitialize()
        {
            ParentProfile = ParentManager.ParentProfile;
            OnPropertyChanged(nameof(IsBiometricAuthEnabled));
            IsBusy = false;
        }

        private async void OnEnableBiometricAuth(object obj)
        {
            // The standard and the extra validators must both pass, so a wrong password stops
            // here.
            if (!PasswordValidationManager.Validate() || !PasswordValidationManager.ValidateOtherValidators())
            {
                return;
            }
            // Passing false leaves alternative authentication such as a device PIN out of the
            // availability check.
            if (!await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("BiometricAuthenticationUnavailable"), AppResourcesService.Instance.GetValue("Ok"));
                return;
            }
            var authResult = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration(
                AppResourcesService.Instance.GetValue("Authentication"), AppResourcesService.Instance.GetValue("BiometricAuthenticationAlert")));
            // A failed or cancelled prompt changes nothing and keeps the typed password.
            if (authResult.Authenticated)
            {
                AutoLoginManager.EnableBiometricAuth(Email, Password);
                // The password is cleared once handed to AutoLoginManager, and the switch is
                // re-read from the new state.
                Password = null;
                OnPropertyChanged(nameof(IsBiometricAuthEnabled));
            }
        }

        /// <summary>
        /// Offers the parent's address for the children the parent ticks.
        /// </summary>
        private void OnUpdateChildrenAddresses(object obj)
        {
            // Can be null; children?.ToList() then hands the popup null.
            var children = ServiceContainerManager.Default.Resolve<ChilldManager>().Children;
            // The push is not awaited; the popup gets the cities and an address prefilled from
            // ParentProfile, which must already be set by OnInitialize.
            PopupNavigation.Instance.PushAsync(new UpdateChildrenAddressesPopup(ParentManager.Cities, children?.ToList())
            {
                Street = ParentProfile.Street,
                HouseNumber = ParentProfile.HouseNumber,
                HouseNumberAddition = ParentProfile.HouseNumberAddition,
                Zipcode = ParentProfile.Zipcode,
                City = ParentProfile.City
            });
        }
    }
}
