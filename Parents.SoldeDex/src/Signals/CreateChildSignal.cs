using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to create new child
    /// </summary>
    public class CreateChildSignal : BaseSignal
    {
        public CreateChildSignal(ChildEntityViewModel childEntityViewModel)
        {
            ChildEntityViewModel = childEntityViewModel;
        }

        /// <summary>
        /// Child model
        /// </summary>
        public ChildEntityViewModel ChildEntityViewModel { get; set; }
    }
}
