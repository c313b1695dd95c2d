using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get is agree disclaimer model, fires when user click "OK" on Disclaimer page
    /// </summary>
    public class IsAgreeDisclaimerSignal : BaseSignal
    {
        public int Id { get; set; }

        public IsAgreeDisclaimerResponse Response { get; set; }

        /// <summary>
        /// Response stays null until the server answers.
        /// </summary>
        public IsAgreeDisclaimerSignal(int id)
        {
            Id = id;
        }
    }
}
