using System;
using Common.SoldeDex.Enums;
using SelviLia.Framework.Mobile.Push;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Hands the device's push token to the server once a parent is connected, so the server can
    /// reach this device, and gives the device's token up again on log-out. A push that arrives
    /// while connected refreshes the badges.
    /// </summary>
    public class PushManager : BaseManager
    {
        private readonly RootApplications _rootApplication;
        private string _token;
        private int _messageId;

        public PushManager(RootApplications rootApplication)
        {
            _rootApplication = rootApplication;
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void DeviceRegisteredSignalOn(DeviceRegisteredSignal signal)
        {
            _token = signal.Device?.RawRegistrationId;
            SendToken();
        }

        /// <summary>
        /// The platform answers the registration with a DeviceRegisteredSignal carrying the token.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            Push.PushManager?.Register();
        }

        /// <summary>
        /// Home shows once the organization's theme is applied (MenuManager, which listens first);
        /// a message that a launch intent asked for opens on top of it.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void GetThemeSignalSuccess(GetThemeSignal signal)
        {
            if (_messageId != 0)
            {
                SignalDispatcher.SendSignal(new PushMessageDetailsViewSignal(_messageId));
                _messageId = 0;
            }
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void LogoutSignalSuccess(LogoutSignal signal)
        {
            Push.PushManager?.Unregister();
        }

        /// <summary>
        /// Before a parent is connected, a push is the data of the notification that launched the
        /// app (the same "type" and "message_id" that MainActivity.OnNewIntent reads).
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void PushReceivedSignalOn(PushReceivedSignal signal)
        {
            if (NannyService.Id != default)
            {
                SignalDispatcher.SendSignal(new GetBadgesSignal(NannyService.Id));
                return;
            }

            var data = signal.Notification.AdditionalParameters;
            if (data.TryGetValue("type", out var type) && "message".Equals(type) && data.TryGetValue("message_id", out var messageId))
            {
                _messageId = Convert.ToInt32(messageId);
            }
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void RegisterTokenSignalOn(RegisterTokenSignal signal)
        {
            NannyService.RegisterToken(signal.Content);
        }

        /// <summary>
        /// The token goes out only when both the token and the connected parent are known.
        /// </summary>
        private void SendToken()
        {
            if (string.IsNullOrEmpty(_token) || NannyService.Id == default)
            {
                return;
            }

            SignalDispatcher.SendSignal(new RegisterTokenSignal($"parent_id={NannyService.Id}&token={_token.ToContent()}&application={_rootApplication}"));
        }
    }
}
