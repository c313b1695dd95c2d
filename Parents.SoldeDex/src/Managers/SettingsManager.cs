using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Settings kept on the device between runs: remembered and biometric credentials, and the
    /// users already offered biometric log-in.
    /// </summary>
    public static class SettingsManager
    {
        private const string UserEmailKey = "user_email";
        private const string PasswordKey = "password";
        private const string BiometricUserEmailKey = "biometric_user_email";
        private const string BiometricPasswordKey = "biometric_password";
        private const string IsBiometricEnabledKey = "is_biometric_enabled";
        private const string BiometricSuggestedKey = "biometric_suggested_for_user";
        private const string UsersSeparator = ";";

        public static string UserEmail
        {
            get => Preferences.Get(UserEmailKey, null);
            set => Set(UserEmailKey, value);
        }

        public static string Password
        {
            get => Preferences.Get(PasswordKey, null);
            set => Set(PasswordKey, value);
        }

        /// <summary>
        /// True while remembered credentials are stored.
        /// </summary>
        public static bool IsSetUserName => !string.IsNullOrEmpty(UserEmail);

        public static string BiometricUserEmail
        {
            get => Preferences.Get(BiometricUserEmailKey, string.Empty);
            set => Set(BiometricUserEmailKey, value);
        }

        public static string BiometricPassword
        {
            get => Preferences.Get(BiometricPasswordKey, string.Empty);
            set => Set(BiometricPasswordKey, value);
        }

        public static bool IsBiometricEnabled
        {
            get => Preferences.Get(IsBiometricEnabledKey, false);
            set => Preferences.Set(IsBiometricEnabledKey, value);
        }

        /// <summary>
        /// The users already offered biometric log-in; assigning a user name adds it to them.
        /// </summary>
        public static string IsBiometricSuggestedForUser
        {
            get => Preferences.Get(BiometricSuggestedKey, string.Empty);
            set => Preferences.Set(BiometricSuggestedKey, IsBiometricSuggestedForUser + value + UsersSeparator);
        }

        /// <summary>
        /// Asks for the permission when it is not granted yet and returns the resulting status.
        /// </summary>
        public static async Task<PermissionStatus> CheckPermission<TPermission>() where TPermission : Permissions.BasePermission, new()
        {
            var status = await Permissions.CheckStatusAsync<TPermission>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<TPermission>();
            }
            return status;
        }

        private static void Set(string key, string value)
        {
            if (value == null)
            {
                Preferences.Remove(key);
                return;
            }
            Preferences.Set(key, value);
        }
    }
}
