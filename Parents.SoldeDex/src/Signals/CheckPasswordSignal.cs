using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to check the credentials in the app, fires when unuthorized user start app or logout from login page
    /// </summary>
    public class CheckPasswordSignal : BaseSignal
    {
        /// <summary>
        /// Login and Password are inputs. Result keeps its default of false until the check
        /// completes, so false can also mean not yet answered.
        /// </summary>
        public string Login { get; set; }

        public string Password { get; set; }

        public bool Result { get; set; }

        /// <param name="login">User login</param>
        /// <param name="passwrod">User password</param>
        public CheckPasswordSignal(string login, string passwrod)
        {
            Login = login;
            Password = passwrod;
        }
    }
}
