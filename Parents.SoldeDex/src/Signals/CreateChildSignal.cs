using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to create new child
    /// </summary>
    public class CreateChildSignal : BaseSignal
    {
        /// <summary>
        /// The parameter name starts with a non-Latin letter, so name-based lookups of this
        /// parameter will not match a Latin spelling.
        /// </summary>
        public CreateChildSignal(ChildEntityViewModel сhildEntityViewModel)
        {
            ChildEntityViewModel = сhildEntityViewModel;
        }

        /// <summary>
        /// Child model
        /// </summary>
        public ChildEntityViewModel ChildEntityViewModel { get; set; }
    }
}
