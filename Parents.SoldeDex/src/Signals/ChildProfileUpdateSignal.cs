using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to update profile information
    /// </summary>
    public class ChildProfileUpdateSignal : BaseSignal
    {
        /// <param name="userEntityViewModel">Parent model</param>
        public ChildProfileUpdateSignal(UserEntityViewModel userEntityViewModel)
        {
            // Only the parent model is required here. Child is left null unless it is assigned
            // separately before the signal is sent.
            UserEntityViewModel = userEntityViewModel;
        }

        /// <summary>
        /// Parent model
        /// </summary>
        public UserEntityViewModel UserEntityViewModel { get; set; }
        
        /// <summary>
        /// Child model
        /// </summary>
        public ChildEntityViewModel Child { get; set; }
    }
}
