using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get child info
    /// </summary>
    public class GetChildSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Only ChildId is set here. Every lookup list, Child, MedicalInfo and
        /// AdditionalInformation stay null until the server answers.
        /// </summary>
        public GetChildSignal(int childId)
        {
            ChildId = childId;
        }

        /// <summary>
        /// Child Id
        /// </summary>
        public int ChildId { get; set; }

        /// <summary>
        /// Schools List
        /// </summary>
        public List<IdNameModel<int?>> Schools { get; set; }

        /// <summary>
        /// Levels List
        /// </summary>
        public List<IdNameModel<int?>> Levels { get; set; }

        /// <summary>
        /// Classes List
        /// </summary>
        public List<IdNameModel<int?>> Classes { get; set; }

        /// <summary>
        /// Cities List
        /// </summary>
        public List<IdNameModel<string>> Cities { get; set; }

        /// <summary>
        /// Child
        /// </summary>
        public ChildEntityViewModel Child { get; set; }

        /// <summary>
        /// Medical Info
        /// </summary>
        public MedicalInfo MedicalInfo { get; set; }

        /// <summary>
        /// Additional information
        /// </summary>
        public ObservableCollection<InfoItem> AdditionalInformation { get; set; }
    }
}
