/*
 * Read-only view of a location model. Name and Locations pass straight through from the wrapped
 * entity, and Locations is the entity's own list.
 */
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class LocationEntityViewModel : BaseEntityViewModel<LocationModel>
    {
        public LocationEntityViewModel(LocationModel model) : base(model) { }

        #region Properties

        public string Name => Entity.Name;

        public List<string> Locations => Entity.Locations;

        #endregion
    }
}
