// Stand-in for Plugin.Fingerprint.Abstractions (IFingerprint, AuthenticationRequestConfiguration,
// FingerprintAuthenticationResult): the request the app makes and the answer the sensor gives.
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    /// <summary>
    /// The real plugin also has statuses such as Canceled and TooManyAttempts; this stub has only
    /// these four.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        Failed,
        NotAvailable
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }

        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}
