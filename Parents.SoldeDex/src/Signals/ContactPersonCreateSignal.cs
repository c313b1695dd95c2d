using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to create new contact person, fires when user click "SAVE" button
    /// </summary>
    public class ContactPersonCreateSignal : BaseSignal
    {
        /// <summary>
        /// The model is passed by reference, so edits made to it after construction show up in the
        /// signal.
        /// </summary>
        public ContactPersonCreateSignal(ContactPersonEntityViewModel contactPerson)
        {
            ContactPerson = contactPerson;
        }

        /// <summary>
        /// Contact person model
        /// </summary>
        public ContactPersonEntityViewModel ContactPerson { get; set; }
    }
}
