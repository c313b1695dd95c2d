using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to update info about contact person, fires when user click "SAVE"
    /// </summary>
    public class ContactPersonUpdateSignal : BaseSignal
    {
        /// <summary>
        /// The model is passed by reference, so edits made to it after construction show up in the
        /// signal.
        /// </summary>
        public ContactPersonUpdateSignal(ContactPersonEntityViewModel contactPerson)
        {
            ContactPerson = contactPerson;
        }

        /// <summary>
        /// Контактная персона
        /// </summary>
        public ContactPersonEntityViewModel ContactPerson { get; set; }
    }
}
