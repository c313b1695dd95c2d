/*
 * Lets a parent set a password for the e-mail address carried in the route's UserEmail query
 * value, then sends both in a SetPasswordSignal. Saving passes two checks in order: first the
 * field validation, then the extra validator that the repeated password matches. The request sets
 * IsBusy and its finalizer clears it. Success shows an alert whose action pops the page, and
 * failure shows an error.
 */
using System;
using System.Windows.Input;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Utils.Validations;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// Sets the first password of the parent whose e-mail the set-password link carried (the
    /// UserEmail query of the route); the parent then logs in with it.
    /// </summary>
    [QueryProperty(nameof(UserEmail), nameof(UserEmail))]
    public class SetPasswordViewModel : BaseViewModel
    {
        private string _userEmail;
        private string _password;
        private string _repeatedPassword;
        /// <summary>
        /// Compares Password with RepeatedPassword, using the error text from the app's resources.
        /// </summary>
        private readonly CompareStringsValidator _repeatedPasswordValidator;

        public SetPasswordViewModel() : base(AppResourcesService.Instance.GetValue("SetPasswordTitle"))
        {
            ValidationManager = new ValidationManager();
            _repeatedPasswordValidator = new CompareStringsValidator
            {
                Error = AppResourcesService.Instance.GetValue("ValidationCompareNewPassword")
            };
            // The lambda reads Password and RepeatedPassword when validation runs, not now, so
            // later edits are the ones compared.
            ValidationManager.AddOtherValidator(_repeatedPasswordValidator, x => x.Validate(Password, RepeatedPassword));

            OnInitialize();
        }

        public ValidationManager ValidationManager { get; }

        /// <summary>
        /// Shell hands the query value over escaped.
        /// </summary>
        public string UserEmail
        {
            get => _userEmail;
            set
            {
                // A null query value becomes an empty string, and escaped text is decoded; for
                // example, a%20b becomes "a b".
                _userEmail = Uri.UnescapeDataString(value ?? string.Empty);
                OnPropertyChanged(nameof(UserEmail));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string RepeatedPassword
        {
            get => _repeatedPassword;
            set
            {
                _repeatedPassword = value;
                OnPropertyChanged(nameof(RepeatedPassword));
            }
        }

        public ICommand SaveCommand => new DelegateCommand(OnSave);

        public void OnInitialize()
        {
            SignalDispatcher.InitializeListeners(this);
            IsBusy = false;
        }

        public override void Dispose()
        {
            base.Dispose();
            SignalDispatcher.ClearListeners(this);
        }

        private void OnSave(object obj)
        {
            if (!ValidationManager.Validate())
            {
                return;
            }

            // This runs only after the field rules pass, so the passwords are compared only once
            // the fields themselves are valid.
            if (!ValidationManager.ValidateOtherValidators())
            {
                return;
            }

            IsBusy = true;
            // UserEmail is sent already decoded.
            SignalDispatcher.SendSignal(new SetPasswordSignal(UserEmail, Password));
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void SetPasswordSignalSuccess(SetPasswordSignal signal)
        {
            // Back on the log-in page the parent logs in with the new password.
            ViewManager.ShowAlertThenExecuteAction(AppResourcesService.Instance.GetValue("Success"),
                AppResourcesService.Instance.GetValue("SetPasswordSuccess"),
                AppResourcesService.Instance.GetValue("Ok"),
                () => NavigationService.GetInstance().PopAsync());
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void SetPasswordSignalFail(SetPasswordSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void SetPasswordSignalFinalizer(SetPasswordSignal signal) => IsBusy = false;
    }
}
