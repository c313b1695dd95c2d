/*
 * Wraps one RegisterEntityViewModel, stored by reference, so changes made to it after construction
 * are seen by anyone reading the signal.
 */
using Parents.SoldeDex.ViewModels.Entities;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class RegisterSignal : BaseSignal
    {
        public RegisterSignal(RegisterEntityViewModel registerEntityViewModel)
        {
            RegisterEntityViewModel = registerEntityViewModel;
        }

        public RegisterEntityViewModel RegisterEntityViewModel { get; set; }
    }
}
