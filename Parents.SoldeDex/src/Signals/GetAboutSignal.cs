using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Send request to get About information
    /// </summary>
    public class GetAboutSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// About stays null until the response arrives, so readers must allow for null.
        /// </summary>
        public GetAboutResponse About { get; set; }
    }
}
