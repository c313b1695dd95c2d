/*
 * Wraps one UserEntityViewModel reference, stored as passed, so later changes to that object are
 * visible through the signal.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    public class ParentProfileUpdateSignal : BaseSignal
    {
        public ParentProfileUpdateSignal(UserEntityViewModel userEntityViewModel)
        {
            UserEntityViewModel = userEntityViewModel;
        }

        public UserEntityViewModel UserEntityViewModel { get; set; }
    }
}
