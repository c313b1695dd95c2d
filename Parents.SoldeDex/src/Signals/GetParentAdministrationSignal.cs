/*
 * Asks for the administrations linked to one parent; ParentId is fixed at construction and
 * Administrations starts as an empty list whose reference is readonly, so it can be filled but not
 * replaced.
 */
using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get administrations linked to parent
    /// </summary>
    public class GetParentAdministrationSignal : BaseSignal, IReconnectableSignal
    {
        public readonly IList<AdministrationModel> Administrations;

        public readonly int ParentId;

        public GetParentAdministrationSignal(int parentId)
        {
            ParentId = parentId;
            Administrations = new List<AdministrationModel>();
        }
    }
}
