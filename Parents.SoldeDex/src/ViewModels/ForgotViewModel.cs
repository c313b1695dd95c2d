/*
 * Collects an email address and, when validation passes, sends a ForgotSignal carrying it. OnSend
 * sets IsBusy and the finalizer handler clears it. The success handler shows a success alert only
 * when the returned signal has a blank ErrorMessage, and pops the page once that alert is
 * dismissed; the fail handler shows the error.
 */
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.Views;
using System;
using System.Windows.Input;

namespace Parents.SoldeDex.ViewModels
{
    public class ForgotViewModel : BaseViewModel
    {
        #region Private Fields

        private string _email;
        private ValidationManager _validationManager;

        #endregion

        #region Constructor

        public ForgotViewModel() : base(AppResourcesService.Instance.GetValue("ForgotTitle"))
        {
            // The nested initializer sets Error on the EmailValidator instance the
            // ValidationManager already holds rather than creating a new validator.
            ValidationManager = new ValidationManager
            {
                EmailValidator =
                {
                    Error = AppResourcesService.Instance.GetValue("ValidationEmail")
                }
            };

            OnInitialize();
        }

        #endregion

        #region Public Properties

        public ValidationManager ValidationManager
        {
            get => _validationManager;
            set
            {
                if (Equals(_validationManager, value))
                {
                    return;
                }

                _validationManager = value;
                // SendCommand returns a new DelegateCommand on every read, so raising its change
                // here makes bindings fetch a fresh command when the validator is replaced.
                OnPropertyChanged(nameof(SendCommand));
                OnPropertyChanged(nameof(ValidationManager));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                // For the same reason as in ValidationManager, bindings re-read SendCommand after
                // every email edit.
                OnPropertyChanged(nameof(SendCommand));
                OnPropertyChanged(nameof(Email));
            }
        }

        #endregion

        #region Commands

        public ICommand SendCommand => new DelegateCommand(OnSend);

        #endregion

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

        #region Validators

        private void OnSend(object obj)
        {
            // A failed validation returns before IsBusy is set, so there is nothing to reset.
            if (!ValidationManager.Validate())
                return;

            IsBusy = true;

            SignalDispatcher.SendSignal(new ForgotSignal(Email));
        }

        #endregion

        #region Signals

        [SignalListener(ExecutionStage.Success)]
        private void OnRegisterCompanySuccess(ForgotSignal signal)
        {
            // A success-stage signal with a non-blank ErrorMessage shows nothing here; IsBusy is
            // still cleared by the finalizer.
            if (string.IsNullOrWhiteSpace(signal.ErrorMessage))
            {
                ViewManager.ShowAlertThenExecuteAction(AppResourcesService.Instance.GetValue("Success"),
                        AppResourcesService.Instance.GetValue("ForgotSentSuccess"),
                        AppResourcesService.Instance.GetValue("Ok"),
                        () => NavigationService.GetInstance().PopAsync());
            }
        }

        [SignalListener(ExecutionStage.Fail)]
        private void OnRegisterCompanyOnFail(ForgotSignal signal) => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void OnRegisterCompanyFinalizer(ForgotSignal signal) => IsBusy = false;

        #endregion
    }
}
