using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get child photos
    /// </summary>
    public class GetChildPhotosSignal : BaseSignal, IReconnectableSignal
    {
        /// <param name="childId">Child identifier</param>
        /// <param name="startId">Beginning child identifier</param>
        public GetChildPhotosSignal(int childId, int startId = 0)
        {
            ChildId = childId;
            StartId = startId;
        }

        /// <summary>
        /// Child identifier
        /// </summary>
        public int ChildId { get; set; }

        /// <summary>
        /// Beginning child identifier
        /// </summary>
        public int StartId { get; set; }
    }
}
