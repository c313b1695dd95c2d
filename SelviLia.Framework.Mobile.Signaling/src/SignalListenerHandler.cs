using System;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace SelviLia.Framework.Mobile.Signaling
{
    /// <summary>
    /// Handlers are equal by name (listener type name joined to method name), so ClearListeners can
    /// remove a registered handler with a newly built one.
    /// </summary>
    public class SignalListenerHandler
    {
        public SignalListenerHandler()
        {
        }

        public SignalListenerHandler(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsSync { get; set; }

        public Action<BaseSignal> Handler { get; set; }

        public override bool Equals(object obj)
        {
            return obj is SignalListenerHandler other && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name?.GetHashCode() ?? 0;
        }
    }
}
