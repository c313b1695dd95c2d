/*
 * Backs the login screen. It holds the email, password and remember-credentials state, checks
 * input, and starts a login by sending a LoginSignal through SignalDispatcher. Results come back
 * to the attributed listener methods, which are registered in OnInitialize. On success they store
 * the credentials, may offer biometric enrollment, and restart the menu. On failure they show the
 * error and sign out. IsBusy goes up when the signal is sent and comes down through those
 * listeners. A hidden seven-tap gesture swaps the backend server. Biometric login feeds stored
 * credentials into the same signal path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Parents.SoldeDex.Interfaces;
using Plugin.Toasts;
using Xamarin.Forms;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.Signaling;
using System.Windows.Input;

using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.ViewModel;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;

namespace Parents.SoldeDex.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private static string _logo = "logo";
        private int _numberOfTaps;
        private string _userEmail;
        private string _password;
        private ValidationManager _validationManager;
        private bool _isRememberCredentials;
        private bool _isBiometricAuthAvailable;

        public LoginViewModel()
            : base(AppResourcesService.Instance.GetValue("LoginTitle"))
        {
            TimerManager.IsLogin = false;
            ValidationManager = new ValidationManager()
            {
                EmailValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationEmail")
                }
            };
            // The availability check waits synchronously on the async call. The biometric button
            // is offered only when biometric login was enabled earlier and the device reports a
            // usable sensor.
            IsBiometricAuthAvailable = AutoLoginManager.IsBiometricEnabled && CrossFingerprint.Current.IsAvailableAsync(false).GetAwaiter().GetResult();
            // Runs inside the constructor, so listeners are registered and remembered credentials
            // are loaded before the view binds to this instance.
            OnInitialize();
        }

        public IToastNotificator Notificator => DependencyService.Get<IToastNotificator>();

        public bool IsBiometricAuthAvailable
        {
            get => _isBiometricAuthAvailable;
            set
            {
                if (_isBiometricAuthAvailable == value)
                {
                    return;
                }
                _isBiometricAuthAvailable = value;
                OnPropertyChanged(nameof(IsBiometricAuthAvailable));
            }
        }

        public ValidationManager ValidationManager
        {
            get
            {
                return _validationManager;
            }
            set
            {
                if (Equals(_validationManager, value))
                {
                    return;
                }
                _validationManager = value;
                // Raising a change for LoginCommand makes bindings read the getter again, and that
                // getter builds a new DelegateCommand every time.
                OnPropertyChanged(nameof(LoginCommand));
                OnPropertyChanged(nameof(ValidationManager));
            }
        }

        public string UserEmail
        {
            get
            {
                return _userEmail;
            }
            set
            {
                if (string.Equals(_userEmail, value, StringComparison.Ordinal))
                {
                    return;
                }
                _userEmail = value;
                OnPropertyChanged(nameof(LoginCommand));
                OnPropertyChanged(nameof(UserEmail));
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                }
                _password = value;
                OnPropertyChanged(nameof(LoginCommand));
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool IsRememberCredentials
        {
            get
            {
                return _isRememberCredentials;
            }
            set
            {
                if (_isRememberCredentials == value)
                {
                    return;
                }
                _isRememberCredentials = value;
                // Turning the option off clears the stored remember setting at once. Turning it on
                // stores nothing until a successful login passes the flag to SignIn.
                if (!_isRememberCredentials)
                {
                    AutoLoginManager.DisableRememberCredentials();
                }
                OnPropertyChanged(nameof(IsRememberCredentials));
            }
        }

        public string Logo
        {
            get
            {
                return _logo;
            }
        }

        public ICommand SwapServersCommand
        {
            get
            {
                return new DelegateCommand(OnSwapServer, false);
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return new DelegateCommand(OnLogin);
            }
        }

        public ICommand ForgotCommand
        {
            get
            {
                return new DelegateCommand(async o => await OnForgotAsync(o));
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return new DelegateCommand(async o => await OnSkipAsync(o));
            }
        }

        public ICommand BiometricAuthCommand
        {
            get
            {
                return new DelegateCommand(OnBiometricAuth, false);
            }
        }

        /// <summary>
        /// Registers this instance's signal listeners, then restores remembered credentials.
        /// </summary>
        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);

            // The field starts false, so loading a stored false leaves the setter early and never
            // calls DisableRememberCredentials.
            IsRememberCredentials = AutoLoginManager.IsRememberCredentials;
            if (IsRememberCredentials)
            {
                UserEmail = AutoLoginManager.UserEmail;
                Password = AutoLoginManager.Password;
            }
            IsBusy = false;

        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing listeners stops the dispatcher from calling back into a disposed view
            // model.
            SignalDispatcher.ClearListeners(this);
        }

        /// <summary>
        /// Send login signal.
        /// </summary>
        private void SendLoginSignal()
        {
            // Busy is raised before sending. The success, failure and finalizer listeners are what
            // lower it again.
            IsBusy = true;
            SignalDispatcher.SendSignal(new LoginSignal(UserEmail, Password));
        }

        private async void OnBiometricAuth(object obj)
        {
            // Checked again here because availability may have changed since the constructor set
            // IsBiometricAuthAvailable.
            if(!await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                ViewManager.ShowAlert("Error", $"Biometric authentication is not available or is not configured.", "OK");
                return;
            }

            var authRequestConfig = new AuthenticationRequestConfiguration("Authentication", "Authenticate access to your personal data");

            var authResult = await CrossFingerprint.Current.AuthenticateAsync(authRequestConfig);
            if (authResult.Authenticated)
            {                
                // Biometric credentials are stored apart from the remembered ones, so this path
                // works whatever the remember option is set to.
                UserEmail = AutoLoginManager.BiometricUserEmail;
                Password = AutoLoginManager.BiometricUserPassword;
                SendLoginSignal();
            }
        }

        /// <summary>
        /// Fire-and-forget timer. Ten seconds after the first tap it sets the tap count back to
        /// zero.
        /// </summary>
        private async void ResetTapsAfterTimeInterval()
        {
            await Task.Delay(10000);
            _numberOfTaps = 0;
        } // ResetTapsAfterTimeInterval

        /// <summary>
        /// The first tap starts the ten-second window. If a seventh tap lands inside it, the count
        /// goes back to zero and the servers swap. For example, six taps followed by a pause longer
        /// than ten seconds lose their count, and the next tap counts as 1.
        /// </summary>
        private void OnSwapServer(object obj)
        {
            _numberOfTaps++;
            if (_numberOfTaps == 1)
            {
                ResetTapsAfterTimeInterval();
            }

            if (_numberOfTaps == 7)
            {
                _numberOfTaps = 0;

                var nanny = ServiceContainerManager.Default.Resolve<NannyService>();
                nanny.SwapServers();

                // Earlier notifications are cleared, so only the newly selected server name stays
                // visible.
                Notificator.CancelAllDelivered();
                Notificator.Notify(new NotificationOptions()
                {
                    Title = Registration.Brand,
                    Description = $"Current server: {nanny.GetCurrentServerName()}"
                });
            }
        }

        private void OnLogin(object obj)
        {
            // Password emptiness is checked here on its own, after the validation manager passes.
            // Failed validation shows no alert from this method.
            if (ValidationManager.Validate())
            {
                if (!string.IsNullOrEmpty(Password))
                {
                    SendLoginSignal();
                }
                else
                {
                    ViewManager.ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("ValidationEmptyField"), AppResourcesService.Instance.GetValue("Ok"));
                }
            }
        }

        private async Task OnForgotAsync(object obj)
        {
            await NavigationService.GetInstance().GoToAsync("/ForgotView");
        }

        private async Task OnSkipAsync(object obj)
        {
            // The interpolation yields the route "/AboutView?IsLogin=False", because bool.ToString
            // capitalises the value.
            await NavigationService.GetInstance().GoToAsync($"/{"AboutView"}?IsLogin={false}");
        }

        /// <summary>
        /// Changes the logo for every instance through the static field. No property change is
        /// raised, so only views that bind afterwards see the new value.
        /// </summary>
        public static void SetLogo(string logo)
        {
            _logo = logo;
        }

        #region SignalListener methods

        [SignalListener(ExecutionStage.OnCallbackUI)]
        private async void LoginSignalSuccess(LoginSignal signal)
        {
            // The suggestion block runs only when the setting does not already contain the user
            // name. The name is written before any prompt, so the setting is updated even if the
            // user cancels or authentication fails.
            if (!SettingsManager.IsBiometricSuggestedForUser.Contains(signal.UserName))
            {
                SettingsManager.IsBiometricSuggestedForUser = signal.UserName;
                var authAvailable = !AutoLoginManager.IsBiometricEnabled || !AutoLoginManager.BiometricUserEmail.Equals(signal.UserName);
                if(authAvailable)
                {
                    authAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
                }
                if (authAvailable)
                {                    
                    if (await ViewManager.ShowAlert("", AppResourcesService.Instance.GetValue("BiometricAuthenticationPopup"),
                        AppResourcesService.Instance.GetValue("Ok"),
                        AppResourcesService.Instance.GetValue("Cancel")))
                    {                      
                        var bioAuthConfig = new AuthenticationRequestConfiguration(AppResourcesService.Instance.GetValue("Authentication"),
                            AppResourcesService.Instance.GetValue("BiometricAuthenticationAlert"));
                        var authResult = await CrossFingerprint.Current.AuthenticateAsync(bioAuthConfig);
                        if (authResult.Authenticated)
                        {                            
                            // The credentials that succeeded in this signal are saved for
                            // biometric replay.
                            AutoLoginManager.EnableBiometricAuth(signal.UserName, signal.Password);
                        }
                    }
                }
            }
            // This stores the bound UserEmail and Password rather than the signal's copies.
            ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfileEmail = UserEmail;
            AutoLoginManager.SignIn(UserEmail, Password, IsRememberCredentials);
            LoginStatusHelper.Status = LoginStatusHelper.LoginStatus.Login;
            // Busy stays at whatever RestartFrom returns.
            IsBusy = ServiceContainerManager.Default.Resolve<MenuManager>().RestartFrom();
        }

        [SignalListener(ExecutionStage.OnCallbackUIError)]
        private void LoginSignalFail(LoginSignal signal)
        {
            // The error display is not awaited, so sign-out and clearing busy follow immediately.
            this.ShowErrorAsync(signal);
            AutoLoginManager.SignOut();
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.OnCallbackUIEnd)]
        private void IsAgreeDisclaimerSignalFinalizer(IsAgreeDisclaimerSignal signal)
        {
            // When the disclaimer is agreed, the login flow continues and busy stays raised.
            if (signal.Response.Data)
            {
                return;
            }

            IsBusy = false;
        }

        [SignalListener(ExecutionStage.OnCallbackUIEnd)]
        private void GetThemeSignalFinalizer(GetThemeSignal signal)
        {
            // Completion of the theme request ends the busy state.
            IsBusy = false;
        }

        #endregion SignalListener methods
    } // LoginViewModel class
} // Parents.SoldeDex.ViewModels namespace
