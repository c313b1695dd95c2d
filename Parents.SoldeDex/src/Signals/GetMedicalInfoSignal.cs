using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get medical info, fires when user click button "Try again" on error page
    /// </summary>
    public class GetMedicalInfoSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// ChildId is get-only, so it can be set only in the constructor.
        /// </summary>
        public int ChildId { get; }

        public GetMedicalInfoResponse Info { get; set; }

        public GetMedicalInfoSignal(int childId)
        {
            ChildId = childId;
        }
    }
}
