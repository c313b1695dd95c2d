using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.Generic;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to connect the parent to the organisation
    /// </summary>
    public class ConnectToOrganizationSignal : BaseSignal
    {
        /// <summary>
        /// Only the organization is set by the constructor. All the lists and the parent model stay
        /// null until a handler fills them, so readers must handle null.
        /// </summary>
        public ConnectToOrganizationSignal(OrganizationEntityViewModel organization)
        {
            Organization = organization;
        }

        /// <summary>
        /// Organization model
        /// </summary>
        public OrganizationEntityViewModel Organization { get; set; }

        /// <summary>
        /// Parent model
        /// </summary>
        public UserEntityViewModel UserEntityViewModel { get; set; }

        /// <summary>
        /// Child model
        /// </summary>
        public List<UserEntityViewModel> Children { get; set; }

        /// <summary>
        /// Cities list
        /// </summary>
        public List<string> Cities { get; set; }

        /// <summary>
        /// Nationality list
        /// </summary>
        public List<string> Nationalities { get; set; }

        /// <summary>
        /// Roles list
        /// </summary>
        public List<RoleEntityViewModel> Roles { get; set; }

        /// <summary>
        /// Contact persons list
        /// </summary>
        public List<ContactPersonEntityViewModel> ContactPersons { get; set; }

        /// <summary>
        /// Salutation list
        /// </summary>
        public List<SalutationModel> Salutations { get; set; }
    }
}
