/*
 * Shows the disclaimer HTML fetched for the language of the app culture and lets the parent accept
 * or decline it. Construction registers the listeners, marks the page busy and requests the text,
 * whose reply becomes an HtmlWebViewSource. Accepting sends the agreement for the current parent
 * and, once it succeeds, sends IsAgreeDisclaimerSignal so another listener can carry the
 * connection on. Declining signs out of auto-login and sends a logout signal. Listeners are
 * removed on Dispose.
 */
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// Shows the organisation's disclaimer. Accepting records the agreement on the server and goes
    /// on with the connection (theme, then home); declining logs out.
    /// </summary>
    public class DisclaimerViewModel : BaseViewModel
    {
        private WebViewSource _disclaimer;

        public DisclaimerViewModel()
            : base(string.Empty)
        {
            InitializeListeners();
            IsBusy = true;
            // The culture's two-letter code, such as "en", picks the language of the disclaimer.
            SignalDispatcher.SendSignal(new GetDisclaimerSignal(AppResourcesService.Instance.GetCulture().TwoLetterISOLanguageName));
        }

        public WebViewSource Disclaimer
        {
            get => _disclaimer;
            set
            {
                _disclaimer = value;
                OnPropertyChanged(nameof(Disclaimer));
            }
        }

        /// <summary>
        /// Both commands are built anew on every read of their property.
        /// </summary>
        public ICommand AcceptCommand => new DelegateCommand(OnAccept);

        public ICommand DeclineCommand => new DelegateCommand(OnDecline);

        /// <summary>
        /// Resolved on each read, so it follows the profile the parent manager holds at that
        /// moment.
        /// </summary>
        private static int ParentId => ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;

        public override void Dispose()
        {
            ClearListeners();
            base.Dispose();
        }

        private void OnAccept(object obj)
        {
            IsBusy = true;
            SignalDispatcher.SendSignal(new AcceptDisclaimerSignal(ParentId));
        }

        private void OnDecline(object obj)
        {
            AutoLoginManager.SignOut();
            SignalDispatcher.SendSignal(new LogoutSignal());
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetDisclaimerSuccess(GetDisclaimerSignal signal)
        {
            // A null response gives a source whose Html is null instead of an exception.
            Disclaimer = new HtmlWebViewSource { Html = signal.Response?.Disclaimer };
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetDisclaimerFail(GetDisclaimerSignal signal)
        {
            ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetDisclaimerFinalizer(GetDisclaimerSignal signal)
        {
            IsBusy = false;
        }

        /// <summary>
        /// The agreement is read back from the server; MenuManager then loads the theme and opens
        /// the home page.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void AcceptDisclaimerSuccess(AcceptDisclaimerSignal signal)
        {
            // IsBusy is left true on this path, so the page stays busy while the next signal is
            // handled.
            SignalDispatcher.SendSignal(new IsAgreeDisclaimerSignal(ParentId));
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void AcceptDisclaimerFail(AcceptDisclaimerSignal signal)
        {
            // The only place where the busy flag set by OnAccept is cleared.
            IsBusy = false;
            ShowErrorAsync(signal);
        }
    }
}
