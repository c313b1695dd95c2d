/*
 * Wraps the stored credentials and biometric settings in SettingsManager in a static API, so
 * callers read and change them in one place. The read-only properties pass straight through to
 * SettingsManager on every access. The methods write the remembered email and password, or the
 * separate biometric email and password, back into those settings.
 */
namespace Parents.SoldeDex.Managers
{
    public static class AutoLoginManager
    {
        public static bool IsRememberCredentials => SettingsManager.IsSetUserName;

        public static string UserEmail => SettingsManager.UserEmail;

        public static string Password => SettingsManager.Password;

        public static bool IsBiometricEnabled => SettingsManager.IsBiometricEnabled;

        public static string BiometricUserEmail => SettingsManager.BiometricUserEmail;

        public static string BiometricUserPassword => SettingsManager.BiometricPassword;

        /// <summary>
        /// Credentials are stored only when isAutoLogin is true; otherwise nothing changes.
        /// </summary>
        public static void SignIn(string userName, string password, bool isAutoLogin)
        {
            if (!isAutoLogin)
            {
                return;
            }

            SettingsManager.UserEmail = userName;
            SettingsManager.Password = password;
        }

        public static void SignOut()
        {
            SettingsManager.UserEmail = null;
            SettingsManager.Password = null;
        }

        /// <summary>
        /// Sets the remembered email to an empty string and leaves the stored Password as it is.
        /// </summary>
        public static void EnableBiometricAuth(string userName, string password)
        {
            SettingsManager.IsBiometricEnabled = true;
            SettingsManager.BiometricPassword = password;
            SettingsManager.BiometricUserEmail = userName;
            SettingsManager.UserEmail = string.Empty;
        }

        /// <summary>
        /// The biometric email and password are reset to empty strings, while SignOut resets the
        /// remembered ones to null.
        /// </summary>
        public static void DisableBiometricAuth()
        {
            SettingsManager.IsBiometricEnabled = false;
            SettingsManager.BiometricPassword = string.Empty;
            SettingsManager.BiometricUserEmail = string.Empty;
        }

        public static void DisableRememberCredentials()
        {
            SettingsManager.UserEmail = null;
            SettingsManager.Password = null;
        }
    }
}
