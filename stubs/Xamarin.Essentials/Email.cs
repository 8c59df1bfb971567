// Stand-in for Xamarin.Essentials.Email, EmailMessage and FeatureNotSupportedException (not
// usable on this platform): the mail composer the OS would open is recorded on DeviceActions.Log.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the OS mail composer.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// Opens the composer filled from <paramref name="message"/>: logs
        /// "email: to=&lt;a,b&gt; subject=&lt;s&gt; body=&lt;b&gt;".
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }
            var to = message.To == null ? string.Empty : string.Join(",", message.To);
            DeviceActions.Record($"email: to={to} subject={message.Subject} body={message.Body}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A mail to compose.
    /// </summary>
    public class EmailMessage
    {
        /// <summary>Subject line.</summary>
        public string Subject { get; set; }

        /// <summary>Body text.</summary>
        public string Body { get; set; }

        /// <summary>Recipients.</summary>
        public List<string> To { get; set; } = new List<string>();
    }

    /// <summary>
    /// Thrown when the phone lacks what a feature needs.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        /// <summary>Creates the exception with <paramref name="message"/>.</summary>
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
