/*
 * Wraps an AddChildDataModel for binding and passes its type-of-care name and location list
 * straight through. When no model is given, the base class creates an empty one the first time it
 * is read.
 */
using System.Collections.Generic;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class AddChildDataEntityViewModel : BaseEntityViewModel<AddChildDataModel>
    {
        #region Constructors

        public AddChildDataEntityViewModel(AddChildDataModel entity = null)
            : base(entity)
        {
        }

        #endregion

        #region Public Properties

        public string TypeOfCareName => Entity.TypeOfCareName;

        public List<AddChildLocationModel> Locations => Entity.Locations;

        #endregion
    }
}
