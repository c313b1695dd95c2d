using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to reset password, fires when user click button on Forgot password page
    /// </summary>
    public class ForgotSignal : BaseSignal
    {
        /// <summary>
        /// The email is passed through with no format check. Any validation has to happen before
        /// the signal is created.
        /// </summary>
        public ForgotSignal(string email)
        {
            Email = email;
        }

        public string Email { get; set; }
    }
}
