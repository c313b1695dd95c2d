using Common.SoldeDex.Enums;
using SelviLia.Framework.Mobile.Push.Signals;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Hands the device's push token to the server once a parent is connected, so the server can
    /// reach this device.
    /// </summary>
    public class PushManager : BaseManager
    {
        private readonly RootApplications _rootApplication;
        private string _token;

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

        [SignalListener(ExecutionStage.OnSuccess)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            SendToken();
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
