// Stand-in for Xamarin.Firebase.Messaging (not usable on this platform): the messaging service base and the message
// with its data payload. The Device delivers messages to the app's service; the launcher hands it the registration token.
using System.Collections.Generic;

namespace Firebase.Messaging
{
    /// <summary>
    /// The base of a service that receives Firebase Cloud Messaging messages and tokens.
    /// </summary>
    public class FirebaseMessagingService : Android.App.Service
    {
        /// <summary>
        /// Called when a new registration token is issued.
        /// </summary>
        /// <param name="token">The token.</param>
        public virtual void OnNewToken(string token)
        {
        }

        /// <summary>
        /// Called when a message arrives.
        /// </summary>
        /// <param name="message">The message.</param>
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>
    /// A message from Firebase Cloud Messaging.
    /// </summary>
    public class RemoteMessage
    {
        private RemoteMessage(string to, string messageId, IDictionary<string, string> data)
        {
            To = to;
            MessageId = messageId;
            Data = data;
        }

        /// <summary>
        /// Gets the data payload.
        /// </summary>
        public IDictionary<string, string> Data { get; }

        /// <summary>
        /// Gets the message id.
        /// </summary>
        public string MessageId { get; }

        /// <summary>
        /// Gets the addressee.
        /// </summary>
        public string To { get; }

        /// <summary>
        /// Builds a message.
        /// </summary>
        public class Builder
        {
            private readonly string _to;
            private readonly Dictionary<string, string> _data = new Dictionary<string, string>();
            private string _messageId;

            /// <summary>
            /// Initializes a new instance of the <see cref="Builder"/> class.
            /// </summary>
            /// <param name="to">The addressee.</param>
            public Builder(string to)
            {
                _to = to;
            }

            /// <summary>
            /// Adds a data value.
            /// </summary>
            /// <param name="key">The key.</param>
            /// <param name="value">The value.</param>
            /// <returns>This builder.</returns>
            public Builder AddData(string key, string value)
            {
                _data[key] = value;
                return this;
            }

            /// <summary>
            /// Sets the message id.
            /// </summary>
            /// <param name="messageId">The id.</param>
            /// <returns>This builder.</returns>
            public Builder SetMessageId(string messageId)
            {
                _messageId = messageId;
                return this;
            }

            /// <summary>
            /// Returns the message.
            /// </summary>
            /// <returns>The message.</returns>
            public RemoteMessage Build()
            {
                return new RemoteMessage(_to, _messageId, new Dictionary<string, string>(_data));
            }
        }
    }
}
