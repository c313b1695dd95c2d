/*
 * Carries a parent id and a contact person id, both with private setters, so only the constructor
 * sets them.
 */
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    public class RemoveContactPersonSignal : BaseSignal
    {
        public int ParentId { get; private set; }
        public int ContactPersonId { get; private set; }
        /// <summary>
        /// Public to set, and null until some code assigns it.
        /// </summary>
        public ResponseBase Response { get; set; }

        public RemoveContactPersonSignal(int parentId, int contactPersonId)
        {
            ParentId = parentId;
            ContactPersonId = contactPersonId;
        }
    }
}
