/*
 * Signal that carries the DeviceInfo of a registered device; only the constructor assigns Device,
 * which is read-only from outside.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.Signals
{
    public class DeviceRegisteredSignal : BaseSignal
    {
        public DeviceRegisteredSignal(DeviceInfo device)
        {
            Device = device;
        }

        public DeviceInfo Device { get; private set; }
    }
}
