// Stand-in for Plugin.Fingerprint (CrossFingerprint) and Plugin.Fingerprint.Abstractions: the
// stand-in phone has a fingerprint sensor; a scan the app asks for waits until the phone's user
// puts a finger on it (Scan), matched or not.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    /// <summary>
    /// Kind of biometric sensor.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>No sensor.</summary>
        None,

        /// <summary>Fingerprint reader.</summary>
        Fingerprint,

        /// <summary>Face recognition.</summary>
        Face
    }

    /// <summary>
    /// Outcome of an authentication.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus
    {
        /// <summary>The user was recognised.</summary>
        Succeeded,

        /// <summary>The finger was not recognised.</summary>
        Failed
    }

    /// <summary>
    /// What the authentication dialog says.
    /// </summary>
    public class AuthenticationRequestConfiguration
    {
        /// <summary>Creates the dialog text.</summary>
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        /// <summary>Dialog title.</summary>
        public string Title { get; }

        /// <summary>Why the app asks.</summary>
        public string Reason { get; }
    }

    /// <summary>
    /// Result of an authentication.
    /// </summary>
    public class FingerprintAuthenticationResult
    {
        /// <summary>The outcome.</summary>
        public FingerprintAuthenticationResultStatus Status { get; set; }

        /// <summary>Why it failed, if it did.</summary>
        public string ErrorMessage { get; set; }

        /// <summary>True when the user was recognised.</summary>
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    }

    /// <summary>
    /// Biometric authentication.
    /// </summary>
    public interface IFingerprint
    {
        /// <summary>The phone's sensor kind.</summary>
        Task<AuthenticationType> GetAuthenticationTypeAsync();

        /// <summary>True when biometrics (or, if allowed, the device passcode) can be used.</summary>
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        /// <summary>Asks the user to authenticate.</summary>
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    /// <summary>
    /// Gives biometric authentication.
    /// </summary>
    public static class CrossFingerprint
    {
        private static readonly Lazy<IFingerprint> _current = new Lazy<IFingerprint>(() => new FingerprintImplementation());

        /// <summary>
        /// The phone's biometric authentication.
        /// </summary>
        public static IFingerprint Current => _current.Value;

        /// <summary>
        /// How to find the activity that would host the dialog; null until MainActivity sets it.
        /// </summary>
        internal static Func<object> CurrentActivityResolver { get; private set; }

        /// <summary>
        /// Tells the plugin how to find the activity that hosts the dialog (MainActivity calls it).
        /// </summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
            CurrentActivityResolver = resolver;
        }
    }

    /// <summary>
    /// A phone with an enrolled fingerprint sensor. AuthenticateAsync waits for the user's scan.
    /// </summary>
    public class FingerprintImplementation : IFingerprint
    {
        private const AuthenticationType Sensor = AuthenticationType.Fingerprint;

        private static TaskCompletionSource<FingerprintAuthenticationResult> _pending;

        /// <summary>
        /// The reason shown while the sensor waits for a finger, or null when no scan is asked for.
        /// </summary>
        public static string PendingReason { get; private set; }

        /// <summary>
        /// The user puts a finger on the sensor: a matching one authenticates, any other fails.
        /// Returns false when no scan was asked for.
        /// </summary>
        public static bool Scan(bool matched)
        {
            var pending = Interlocked.Exchange(ref _pending, null);
            PendingReason = null;
            return pending != null && pending.TrySetResult(new FingerprintAuthenticationResult
            {
                Status = matched ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed,
                ErrorMessage = matched ? null : "Fingerprint not recognised."
            });
        }

        /// <inheritdoc/>
        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(Sensor);

        /// <inheritdoc/>
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

        /// <inheritdoc/>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            if (authRequestConfig == null)
            {
                throw new ArgumentNullException(nameof(authRequestConfig));
            }
            var pending = new TaskCompletionSource<FingerprintAuthenticationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pending = pending;
            PendingReason = authRequestConfig.Reason;
            return pending.Task;
        }
    }
}
