using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Send request to get list of contact persons to a particular parent
    /// </summary>
    public class GetContactPersonsSignal : BaseSignal
    {
        /// <summary>
        /// ParentId has a private setter and is fixed when the signal is built. ContactPersons
        /// stays null until filled.
        /// </summary>
        public int ParentId { get; private set; }

        public List<ContactPersonEntityViewModel> ContactPersons { get; set; }

        public GetContactPersonsSignal(int parentId)
        {
            ParentId = parentId;
        }
    }
}
