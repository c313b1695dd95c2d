/*
 * Turns error signals into one alert on the UI thread, replacing the message with a localized text
 * for some HTTP status codes and keeping the signal's message for other codes. A 404 shows
 * nothing. A 403 for a signed-in user also signs out and sends a logout signal, but only after the
 * alert is dismissed.
 */
using System.Net;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.RestService.Signals;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class ErrorManager : BaseManager
    {
        #region Signals

        [SignalListener(ExecutionStage.On)]
        private void ErrorSignalOn(ErrorSignal signal)
        {
            string msg = signal.Message;
            System.Action innerAction = null;

            switch (signal.StatusCode)
            {
                case HttpStatusCode.Forbidden:
                    msg = AppResourcesService.Instance.GetValue("AccountDeactivated");

                    // Sign-out is only queued when a user name is set; otherwise the 403 just
                    // shows the deactivated-account alert.
                    if (!string.IsNullOrEmpty(NannyService.UserName))
                    {
                        innerAction = () =>
                        {
                            AutoLoginManager.SignOut();
                            SignalDispatcher.SendSignal(new LogoutSignal());
                        };
                    }

                    break;
                case HttpStatusCode.Unauthorized:
                    msg = AppResourcesService.Instance.GetValue("HttpStatusCode_Unauthorized");
                    break;
                case HttpStatusCode.ExpectationFailed:
                    msg = AppResourcesService.Instance.GetValue("HttpStatusCode_NoConnection");
                    break;
                case HttpStatusCode.NotFound:
                    // Not found ends here, so no alert is shown at all.
                    return;
                case HttpStatusCode.InternalServerError:
                    msg = AppResourcesService.Instance.GetValue("HttpStatusCode_Internal");
                    break;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // innerAction is null for every code except 403 with a user, so closing the alert
                // then does nothing else.
                ViewManager.ShowAlertThenExecuteAction(signal.Title, msg, AppResourcesService.Instance.GetValue("Ok"), () => innerAction?.Invoke());
            });
        }

        #endregion
    }
}
