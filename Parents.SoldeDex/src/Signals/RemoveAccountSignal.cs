/*
 * Carries an email address in a readonly field fixed at construction.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class RemoveAccountSignal : BaseSignal
    {
        public readonly string Email;

        public RemoveAccountSignal(string email)
        {
            Email = email;
        }
    }
}
