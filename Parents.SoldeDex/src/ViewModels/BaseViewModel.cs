/*
 * Base for the app's detail view models: it wraps busy state and counters as bindable properties
 * and turns failed signals into retries or alerts. ShowErrorAsync sorts a failure by its inner
 * exception. HTTP error responses map to messages, while request and connection failures are
 * resent after a pause, up to a limit, before an alert shows. The retry count and the last failed
 * signal sit in a static field shared by all instances, and each instance resends that signal when
 * connectivity returns if it supports reconnection. A static dictionary allows only one open alert
 * per error status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Extensions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Communication.RestService.Exceptions;
using Parents.SoldeDex.Enums;
using Parents.SoldeDex.Services;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Common.SoldeDex.Services;
using Parents.SoldeDex.Managers;
using Common.SoldeDex.Signals;

namespace Parents.SoldeDex.ViewModels
{
    public class BaseViewModel : DetailViewModel
    {
        /// <summary>
        /// With the counter starting at 0, a signal is resent three times and the alert shows on
        /// the fourth failure in a row.
        /// </summary>
        protected const int _maxReconnectionAttempts = 3;

        private bool _isBarPushCounterVisibility;
        private int _barPushCount;
        private int _totalCounter;
        private bool _isListenersInitialized;
        private Action _errorAction;
        private bool _isInit;

        /// <summary>
        /// Static pair of the last failed signal and its retry count, shared by every view model so
        /// counts carry over between screens; it is cleared after a reconnect resend.
        /// </summary>
        private static KeyValuePair<BaseSignal, int> _lastSignalReconnectionsAttemp;
        /// <summary>
        /// Static map from error status to whether an alert for that status is open; an entry is
        /// set true when the alert is shown and false when the user taps OK.
        /// </summary>
        private static Dictionary<RequestErrorStatus, bool> errorDisplays = new Dictionary<RequestErrorStatus, bool>();

        public BaseViewModel(string title, string menuTitle = null)
            : base(title, menuTitle)
        {
            // Each instance subscribes to a process-wide event, so Dispose has to run to
            // unsubscribe; until then the handler keeps this object reachable and keeps firing.
            CrossConnectivity.Current.ConnectivityChanged += CurrentOnConnectivityChanged;
        }

        public bool IsBusy
        {
            // Busy state lives in a shared singleton, so setting it here drives the indicator for
            // the whole app, and the equality check compares against that shared value.
            get => ActivityIndicatorService.Instance.IsBusy;
            set
            {
                if (IsBusy == value)
                {
                    return;
                }
                ActivityIndicatorService.Instance.IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public int TotalCounter
        {
            get => _totalCounter;
            set
            {
                if (value != _totalCounter)
                {
                    _totalCounter = value;
                    OnPropertyChanged(nameof(TotalCounter));
                }
            }
        }

        public bool IsInit
        {
            get => _isInit;
            protected set
            {
                if (_isInit == value)
                {
                    return;
                }
                _isInit = value;
                OnPropertyChanged(nameof(IsInit));
            }
        }

        public bool IsBarPushCounterVisibility
        {
            get => _isBarPushCounterVisibility;
            set
            {
                if (_isBarPushCounterVisibility == value)
                {
                    return;
                }
                _isBarPushCounterVisibility = value;
                OnPropertyChanged(nameof(IsBarPushCounterVisibility));
            }
        }

        public int BarPushCount
        {
            get => _barPushCount;
            set
            {
                if (_barPushCount == value)
                {
                    return;
                }
                _barPushCount = value;
                OnPropertyChanged(nameof(BarPushCount));
            }
        }

        public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

        public ApplicationThemeManager ApplicationThemeManager =>
            ServiceContainerManager.Default.Resolve<ApplicationThemeManager>();

        public async Task ShowErrorAsync<TSignal>(
            TSignal signal,
            Action noConnectionAction = null,
            IDictionary<HttpStatusCode, string> otherMessages = null)
            where TSignal : BaseSignal
        {
            string message = null;
            _errorAction = null;
            var errorStatus = RequestErrorStatus.None;
            // Switches on the inner exception, not the signal's own exception; a null inner
            // exception matches no type pattern and falls to default.
            switch (signal.Exception.InnerException)
            {
                case ResponseException responseException:
                    // 401, 403 and 500 get fixed messages; any other code with no match in
                    // otherMessages leaves message null and status None.
                    HttpStatusCode httpStatusCode = responseException.StatusCode;
                    if (httpStatusCode == HttpStatusCode.Unauthorized)
                    {
                        message = AppResourcesService.Instance.GetValue("HttpStatusCode_Unauthorized");
                        errorStatus = RequestErrorStatus.HttpResponse;
                    }
                    if (httpStatusCode == HttpStatusCode.Forbidden)
                    {
                        message = AppResourcesService.Instance.GetValue("AccountDeactivated");
                        errorStatus = RequestErrorStatus.HttpResponse;
                    }
                    if (httpStatusCode == HttpStatusCode.InternalServerError)
                    {
                        message = AppResourcesService.Instance.GetValue("HttpStatusCode_Internal");
                        errorStatus = RequestErrorStatus.Internal;
                    }

                    // Runs after the fixed checks, so a caller's entry overrides them; for
                    // example, an entry for 500 replaces the internal message and changes status
                    // from Internal to HttpResponse.
                    if (otherMessages != null)
                    {
                        foreach (var item in otherMessages)
                        {
                            if (httpStatusCode == item.Key)
                            {
                                message = item.Value;
                                errorStatus = RequestErrorStatus.HttpResponse;
                                break;
                            }
                        }
                    }

                    break;
                case HttpRequestException httpEx:
                    // The count restarts when there is no stored signal or the old count is used
                    // up, so each new run of a signal gets its retries. A different type seen
                    // before the limit keeps counting from the old value.
                    if (_lastSignalReconnectionsAttemp.Key == null ||
                        _lastSignalReconnectionsAttemp.Value >= _maxReconnectionAttempts)
                    {
                        _lastSignalReconnectionsAttemp
                            = new KeyValuePair<BaseSignal, int>(signal, 0);
                    }
                    else
                    {
                        _lastSignalReconnectionsAttemp
                            = new KeyValuePair<BaseSignal, int>(signal, _lastSignalReconnectionsAttemp.Value + 1);
                    }

                    // Trace with a limit of 3: the first failure stores 0 and resends, the next
                    // two store 1 and 2 and resend, and the fourth reaches 3 and falls through to
                    // the alert; a fifth failure finds 3 and restarts at 0.
                    if (_lastSignalReconnectionsAttemp.Value < _maxReconnectionAttempts)
                    {
                        await Task.Delay(1500);
                        // Busy is cleared before the resend, and the return skips both the alert
                        // and error tracking for this attempt.
                        IsBusy = false;
                        SignalDispatcher.SendSignal(signal);
                        return;
                    }

                    message = AppResourcesService.Instance.GetValue("HttpStatusCode_Internal");
                    errorStatus = RequestErrorStatus.HttpRequest;
                    break;
                case ConnectionErrorException connectionErrorException:
                    // Uses the same retry counting as the request failure above and the same
                    // stored pair, so request and connection failures add to one count.
                    if (_lastSignalReconnectionsAttemp.Key == null ||
                        _lastSignalReconnectionsAttemp.Value >= _maxReconnectionAttempts)
                    {
                        _lastSignalReconnectionsAttemp
                            = new KeyValuePair<BaseSignal, int>(signal, 0);
                    }
                    else
                    {
                        _lastSignalReconnectionsAttemp
                            = new KeyValuePair<BaseSignal, int>(signal, _lastSignalReconnectionsAttemp.Value + 1);
                    }

                    if (_lastSignalReconnectionsAttemp.Value < _maxReconnectionAttempts)
                    {
                        await Task.Delay(1500);
                        IsBusy = false;
                        SignalDispatcher.SendSignal(signal);
                        return;
                    }

                    message = AppResourcesService.Instance.GetValue("HttpStatusCode_NoConnection");
                    errorStatus = RequestErrorStatus.Connection;
                    break;
                default:
                    message = AppResourcesService.Instance.GetValue("HttpStatusCode_Internal");
                    errorStatus = RequestErrorStatus.Internal;
                    break;
            }

            // An alert already open for the same status is not stacked; tracking below still runs.
            if (!AlertAlreadyDisplayed(errorStatus))
            {
                errorDisplays[errorStatus] = true;
                ViewManager.ShowAlertThenExecuteAction(
                    string.Empty,
                    message,
                    AppResourcesService.Instance.GetValue("Ok"), () =>
                    {
                        IsBusy = false;
                        // Only when the user dismisses the current alert can this status show
                        // another.
                        errorDisplays[errorStatus] = false;
                        _errorAction?.Invoke();
                    });
            }
            TrackingService.Instance.TrackError(

                signal.Exception,
                new Dictionary<string, string>
                {
                    { "Signal: ",signal.GetType().ToString() },
                    { "Message: ",message }
                });
        }

        private void CurrentOnConnectivityChanged(
            object sender,
            ConnectivityChangedEventArgs connectivityChangedEventArgs)
        {
            // Acts only when the device is connected again and a failed signal is stored.
            if (CrossConnectivity.Current.IsConnected && _lastSignalReconnectionsAttemp.Key != null)
            {
                // Convert.ChangeType to the object's own type hands back the same object; the
                // dynamic cast then makes SendSignal bind at run time to the signal's concrete
                // type.
                var reconnectableSignal = Convert.ChangeType(
                    _lastSignalReconnectionsAttemp.Key,
                    _lastSignalReconnectionsAttemp.Key.GetType());
                if (reconnectableSignal is IReconnectableSignal)
                {
                    SignalDispatcher.SendSignal((dynamic)reconnectableSignal);
                }

                // Cleared whether or not it was resent; because the field is static, the first
                // instance whose handler runs takes the signal and the others find the key null.
                _lastSignalReconnectionsAttemp = default(KeyValuePair<BaseSignal, int>);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            CrossConnectivity.Current.ConnectivityChanged -= CurrentOnConnectivityChanged;
        }

        public void InitializeListeners()
        {
            // Guard so the dispatcher registers this instance only once; ClearListeners resets it
            // so listeners can be registered again.
            if (!_isListenersInitialized)
            {
                SignalDispatcher.InitializeListeners(this);
                _isListenersInitialized = true;
            }
        }

        public void ClearListeners()
        {
            SignalDispatcher.ClearListeners(this);
            _isListenersInitialized = false;
        }

        private bool AlertAlreadyDisplayed(RequestErrorStatus errorStatus)
        {
            if (!errorDisplays.ContainsKey(errorStatus))
            {
                // Unseen statuses are added as not displayed, so the indexer read below never
                // throws.
                errorDisplays.Add(errorStatus, false);
            }
            return errorDisplays[errorStatus];
        }
    }
}
