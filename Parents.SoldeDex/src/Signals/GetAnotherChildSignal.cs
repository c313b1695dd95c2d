using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// This class has the same shape as GetChildSignal but does not implement IReconnectableSignal.
    /// All output lists stay null until filled.
    /// </summary>
    public class GetAnotherChildSignal : BaseSignal
    {
        public GetAnotherChildSignal(int childId)
        {
            ChildId = childId;
        }

        /// <summary>
        /// Child ID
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
        /// Child view model
        /// </summary>
        public ChildEntityViewModel Child { get; set; }

        /// <summary>
        /// Medical info view model
        /// </summary>
        public MedicalInfo MedicalInfo { get; set; }

        /// <summary>
        /// List of additional information
        /// </summary>
        public ObservableCollection<InfoItem> AdditionalInformation { get; set; }
    }
}
