using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get child
    /// </summary>
    public class GetChildFromRequestMessageSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// ChildId is the input. Child stays null until the server responds.
        /// </summary>
        public GetChildFromRequestMessageSignal(int childId)
        {
            ChildId = childId;
        }

        /// <summary>
        /// Child Id
        /// </summary>
        public int ChildId { get; set; }

        /// <summary>
        /// Child model
        /// </summary>
        public ChildEntityViewModel Child { get; set; }
    }
}
