/*
 * Read-only wrapper that exposes a role model's Id and Name straight from the wrapped entity, with
 * no change events.
 */
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class RoleEntityViewModel : BaseEntityViewModel<RoleModel>
    {
        public RoleEntityViewModel(RoleModel entity = null) : base(entity) { }

        #region Properties

        public int Id => Entity.Id;

        public string Name => Entity.Name;

        #endregion
    }
}
