/*
 * Handles Firebase Cloud Messaging events. A new registration token is saved to preferences. A
 * data message carrying title, body and notificationtype keys becomes a local notification that
 * opens MainActivity. OnMessageReceived pulls out the keys and passes them to SendNotification,
 * which builds the tap intent and posts the notification through NotificationManagerCompat.
 */
using System;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.Media;
using AndroidX.Core.App;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using Firebase.Messaging;
using Xamarin.Essentials;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="MyFirebaseMessageService" />.
    /// </summary>
    [Service(Name = "org.belnelio.membership.MyFirebaseMessageService")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessageService : FirebaseMessagingService
    {
        /// <summary>
        /// Defines the TAG.
        /// </summary>
        private const string TAG = "MyFirebaseMsgService";

        /// <summary>
        /// Defines the CHANNEL_ID.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";

        /// <summary>
        /// The OnNewToken.
        /// </summary>
        /// <param name="token">The token<see cref="string"/>.</param>
        public override void OnNewToken(string token)
        {
            // The token is stored under Constants.DeviceToken in Xamarin.Essentials preferences
            // and replaces any earlier value.
            Preferences.Set(Constants.DeviceToken, token);
        }

        /// <summary>
        /// The OnMessageReceived.
        /// </summary>
        /// <param name="message">The message<see cref="RemoteMessage"/>.</param>
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                // A message with an empty data payload is ignored here.
                if (message.Data.Count > 0)
                {
                    Android.Util.Log.Debug(TAG, "Message data payload: " + message.Data);

                    // The dictionary indexer throws when a key is missing, so a payload lacking
                    // any of the three keys is logged by the catch and shows no notification.
                    var title = message.Data["title"];
                    var messageBody = message.Data["body"];
                    var notificationType = message.Data["notificationtype"];
                    SendNotification(messageBody, notificationType, title);
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while receiving Push Notifications");
            }
        }

        /// <summary>
        /// The SendNotification.
        /// </summary>
        /// <param name="messageBody">The messageBody<see cref="string"/>.</param>
        /// <param name="notificationType">The notificationType<see cref="string"/>.</param>
        /// <param name="messageTitle">The messageTitle<see cref="string"/>.</param>
        private void SendNotification(string messageBody, string notificationType, string messageTitle)
        {
            var intent = new Intent(this, typeof(NorveLix.Droid.MainActivity));
            // ClearTop brings a running MainActivity forward and closes the activities above it.
            // The type is passed as an extra named notificationType.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("notificationType", notificationType);
            var random = new Random();
            // The request code is a random number from 1 to 49. Because of UpdateCurrent, two
            // notifications that draw the same code share one PendingIntent, and the later extras
            // replace the earlier ones.
            var pendingIntent = PendingIntent.GetActivity(this, random.Next(1, 50), intent, PendingIntentFlags.UpdateCurrent);

            // The channel is MainActivity.CHANNEL_ID, not this class's CHANNEL_ID field.
            // SetAutoCancel removes the notification once it is tapped.
            var notificationBuilder = new NotificationCompat.Builder(this, NorveLix.Droid.MainActivity.CHANNEL_ID)
                .SetSmallIcon(2131230809)
                .SetContentTitle(messageTitle)
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);
            var notificationManager = NotificationManagerCompat.From(this);
            // A second, separate random id from 1 to 49 is used, so a new notification replaces an
            // earlier one only when their ids happen to match.
            notificationManager.Notify(random.Next(1, 50), notificationBuilder.Build());
        }
    }
}
