using System;
using NorveLix.Interfaces;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="NotificationReceiver" />.
    /// </summary>
    public class NotificationReceiver : INotificationReceiver
    {
        /// <summary>
        /// Defines the NotificationReceived.
        /// </summary>
        public event EventHandler<string> NotificationReceived;

        /// <summary>
        /// Defines the ErrorReceived.
        /// </summary>
        public event EventHandler<string> ErrorReceived;

        /// <summary>
        /// The RaiseErrorReceived.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void RaiseErrorReceived(string message)
        {
            // Nothing is raised when no handler is attached.
            ErrorReceived?.Invoke(this, message);
        }

        /// <summary>
        /// The RaiseNotificationReceived.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void RaiseNotificationReceived(string message)
        {
            NotificationReceived?.Invoke(this, message);
        }
    }
}
