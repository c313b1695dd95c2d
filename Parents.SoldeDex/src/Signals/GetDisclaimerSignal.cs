using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get disclaimer info, fires when user click "OK" on Disclaimer page, for autorization or interaction with a child
    /// </summary>
    public class GetDisclaimerSignal : BaseSignal
    {
        public string Culture { get; set; }

        public GetDisclaimerResponse Response { get; set; }

        /// <summary>
        /// The culture string is passed as given, without any format check. Response stays null
        /// until the server answers.
        /// </summary>
        public GetDisclaimerSignal(string culture)
        {
            Culture = culture;
        }
    }
}
