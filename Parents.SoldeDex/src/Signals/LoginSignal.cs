using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;
using System.Collections.Generic;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to login, fires when user press "SIGN IN" button
    /// </summary>
    public class LoginSignal : BaseSignal
    {
        /// <summary>
        /// The credentials are stored exactly as given. Organizations stays null until the sign-in
        /// result fills it.
        /// </summary>
        public LoginSignal(string username, string password)
        {
            UserName = username;
            Password = password;
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Organizations list
        /// </summary>
        public List<OrganizationEntityViewModel> Organizations { get; set; }
    }
}
