namespace Parents.SoldeDex.Helpers
{
    /// <summary>
    /// Whether a parent is logged in; set on log-in and log-out.
    /// </summary>
    public static class LoginStatusHelper
    {
        public enum LoginStatus
        {
            Offline,
            Login,
            UnLogin
        }

        public static LoginStatus Status { get; set; }
    }
}
