/*
 * A view model for a change-password screen holds the old, new and repeated passwords bound from
 * the page, checks them through a validation manager and then sends a ChangePasswordSignal
 * carrying the old and new values. The constructor builds that manager with empty-field and
 * password-format checks plus three comparison checks, then registers the object as a signal
 * listener. Outcomes of the signal come back through three listener methods bound to different
 * execution stages: one shows an alert and navigates back, one shows an error, and one clears the
 * busy flag. Dispose removes the listener registration.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.Utils.Validations;
using SelviLia.Framework.Ui.Commands;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using System.Windows.Input;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public class ChangePasswordViewModel : BaseMenuViewModel
    {
        private ValidationManager _passwordValidationManager;
        private string _oldPassword;
        private string _newPassword;
        private string _repeatedNewPassword;

        private string _password;

        public ValidationManager PasswordValidationManager
        {
            get => _passwordValidationManager;

            set
            {
                if (Equals(_passwordValidationManager, value))
                {
                    return;
                }

                _passwordValidationManager = value;
                // The command getter builds a new DelegateCommand on every read, so raising this
                // change makes bindings fetch a fresh command instance.
                OnPropertyChanged(nameof(ChangePasswordCommand));
                OnPropertyChanged(nameof(PasswordValidationManager));
            }
        }

        public string OldPassword
        {
            get => _oldPassword;

            set
            {
                if (_oldPassword == value)
                {
                    return;
                }

                _oldPassword = value;
                OnPropertyChanged(nameof(ChangePasswordCommand));
                OnPropertyChanged(nameof(OldPassword));
            }
        }

        public string NewPassword
        {
            get => _newPassword;

            set
            {
                if (_newPassword == value)
                {
                    return;
                }

                _newPassword = value;
                OnPropertyChanged(nameof(ChangePasswordCommand));
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        public string RepeatedNewPassword
        {
            get => _repeatedNewPassword;

            set
            {
                if (_repeatedNewPassword == value)
                {
                    return;
                }

                _repeatedNewPassword = value;
                OnPropertyChanged(nameof(RepeatedNewPassword));
            }
        }

        /// <summary>
        /// Expression-bodied, so each access creates a new command; the property-change
        /// notifications in the setters rely on this.
        /// </summary>
        public ICommand ChangePasswordCommand => new DelegateCommand(OnChangePassword, true);

        /// <summary>
        /// The same resource key is passed for both base constructor arguments.
        /// </summary>
        public ChangePasswordViewModel() : base(AppResourcesService.Instance.GetValue("ParentPofileChangePassword"), AppResourcesService.Instance.GetValue("ParentPofileChangePassword"))
        {
            // Resolved once here and captured by the lambdas below, which read UserPassword when
            // validation runs, not at construction.
            var nannyService = ServiceContainerManager.Default.Resolve<NannyService>();
            PasswordValidationManager = new ValidationManager
            {
                EmptyStringValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationEmptyField")
                },
                PasswordSimpleValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationPassword")
                },
            };

            CompareStringsValidator oldPasswordValidator = new CompareStringsValidator
            {
                Error = AppResourcesService.Instance.GetValue("ValidationCompareCurrentPassword")
            };

            CompareStringsValidator repeatedNewPasswordValidator = new CompareStringsValidator
            {
                Error = AppResourcesService.Instance.GetValue("ValidationCompareNewPassword")
            };
            CompareStringsValidator newPasswordCopareToOldPasswordValidator = new CompareStringsValidator
            {
                Error = AppResourcesService.Instance.GetValue("ValidationCompareOldPassword")
            };

            // The lambda's return value is the result for this validator: the typed old password
            // is compared with the service's stored UserPassword.
            PasswordValidationManager.AddOtherValidator(oldPasswordValidator, (x) =>
            {
                return x.Validate(OldPassword, nannyService.UserPassword);
            });
            PasswordValidationManager.AddOtherValidator(newPasswordCopareToOldPasswordValidator, (x) =>
            {
                // The result is negated, so this check passes only when Validate on the new and
                // old passwords returns false.
                return !x.Validate(NewPassword, OldPassword);
            });
            // Compares the new password with its repeated entry.
            PasswordValidationManager.AddOtherValidator(repeatedNewPasswordValidator, (x) =>
            {
                return x.Validate(NewPassword, RepeatedNewPassword);
            });

            // Listener registration happens only after every validator is in place.
            OnInitialize();
        }

        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);
            IsBusy = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Listeners are cleared after the base disposal so no further signal reaches this
            // instance.
            SignalDispatcher.ClearListeners(this);
        }

        private void OnChangePassword(object obj)
        {
            // The empty-field and format checks run first; if they fail, the comparison checks are
            // skipped and no signal is sent.
            if(!PasswordValidationManager.Validate())
            {
                return;
            }

            if (!PasswordValidationManager.ValidateOtherValidators())
            {
                return;
            }

            // IsBusy is set before sending and reset by the FINALLY-stage listener, whatever the
            // outcome.
            IsBusy = true;
            SignalDispatcher.SendSignal(new ChangePasswordSignal(OldPassword, NewPassword));
        }

        [SignalListener(ExecutionStage.DURING)]
        private void ChangePasswordSignalSuccess(ChangePasswordSignal signal)
        {
            // The alert has an empty title; the lambda passed with it saves the password and
            // navigates back.
            ViewManager.ShowAlertThenExecuteAction(string.Empty, AppResourcesService.Instance.GetValue("ParentProfileChangePasswordSuccess"), AppResourcesService.Instance.GetValue("Ok"), () =>
            {
                if (AutoLoginManager.IsRememberCredentials)
                {
                    // The saved password is replaced only when credentials are remembered, so a
                    // later automatic login uses the new password.
                    SettingsManager.Password = NewPassword;
                }
                NavigationService.GetInstance().SendBackButtonPressed();
            });
        }

        [SignalListener(ExecutionStage.AFTER)]
        private void ChangePasswordSignalOnFail(ChangePasswordSignal signal)
        {
            // Runs at the AFTER stage and hands the signal to ShowErrorAsync, which shows its
            // error.
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.FINALLY)]
        private void ChangePasswordSignalFinalizer(ChangePasswordSignal signal)
        {
            IsBusy = false;
        }
    }
}
