/*
 * Signal that carries the DeviceInfo of an unregistered device; only the constructor assigns
 * Device, which is read-only from outside.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.Signals
{
    public class DeviceUnregisteredSignal : BaseSignal
    {
        public DeviceUnregisteredSignal(DeviceInfo device)
        {
            Device = device;
        }

        public DeviceInfo Device { get; private set; }
    }
}
