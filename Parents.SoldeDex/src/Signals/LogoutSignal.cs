using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to logout
    /// </summary>
    public class LogoutSignal : BaseSignal
    {

    }
}
