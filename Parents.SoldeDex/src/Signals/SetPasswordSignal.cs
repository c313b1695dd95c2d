/*
 * Pairs a user email with a password string; both are set by the constructor and settable
 * afterwards.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class SetPasswordSignal : BaseSignal
    {
        public SetPasswordSignal(string userEmail, string password)
        {
            UserEmail = userEmail;
            Password = password;
        }

        public string UserEmail { get; set; }
        public string Password { get; set; }
    }
}
