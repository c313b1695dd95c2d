using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to change password, fires when user click "SAVE" button
    /// </summary>
    public class ChangePasswordSignal : BaseSignal
    {
        /// <summary>
        /// Both passwords are stored exactly as given. The constructor does not trim them, compare
        /// them or check that they differ.
        /// </summary>
        public ChangePasswordSignal(string oldPassword, string newPassword)
        {
            OldPassword = oldPassword;
            NewPassword = newPassword;
        }

        /// <summary>
        /// Old password
        /// </summary>
        public string OldPassword { get; set; }

        /// <summary>
        /// New password
        /// </summary>
        public string NewPassword { get; set; }
    }
}
