using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to set accept disclaimer, fires when user click "OK" on  Disclaimer page
    /// </summary>
    public class AcceptDisclaimerSignal : BaseSignal
    {
        /// <summary>
        /// Id is sent with the request. Response stays null until the handler sets it after the
        /// server answers.
        /// </summary>
        public int Id { get; set; }

        public AcceptDisclaimerResponse Response { get; set; }

        public AcceptDisclaimerSignal(int id)
        {
            Id = id;
        }
    }
}
