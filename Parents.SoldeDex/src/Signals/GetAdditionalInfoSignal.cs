using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get additional child info, fires when user click button "Try again" on error page
    /// </summary>
    public class GetAdditionalInfoSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// ChildId is readonly and keeps its value when the signal is retried.
        /// AdditionalInformation stays null until the server answers.
        /// </summary>
        public readonly int ChildId;

        public ObservableCollection<InfoItem> AdditionalInformation { get; set; }

        public GetAdditionalInfoSignal(int childId)
        {
            ChildId = childId;
        }
    }
}
