// Stand-in for the AndroidX bindings (not usable on this platform): AndroidX.Core.Widget (text auto-sizing),
// AndroidX.Core.App (notification builder and manager) and the namespaces the 002 code imports without use.
using Android.App;
using Android.Content;
using Android.Widget;

namespace AndroidX.Core.Widget
{
    /// <summary>
    /// Text view helpers that work on every API level.
    /// </summary>
    public static class TextViewCompat
    {
        /// <summary>
        /// Turns on uniform auto-sizing of a text view's text.
        /// </summary>
        /// <param name="textView">The text view.</param>
        /// <param name="autoSizeMinTextSize">The smallest size.</param>
        /// <param name="autoSizeMaxTextSize">The largest size.</param>
        /// <param name="autoSizeStepGranularity">The step.</param>
        /// <param name="unit">The unit (a ComplexUnitType value).</param>
        public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit)
        {
            textView.SetAutoSizeTextTypeUniformWithConfiguration(autoSizeMinTextSize, autoSizeMaxTextSize, autoSizeStepGranularity, unit);
        }
    }

    /// <summary>
    /// Kinds of text auto-sizing.
    /// </summary>
    public enum AutoSizeTextType
    {
        /// <summary>No auto-sizing.</summary>
        None = 0,

        /// <summary>Uniform scaling between a minimum and a maximum.</summary>
        Uniform = 1,
    }
}

namespace AndroidX.Core.App
{
    /// <summary>
    /// Notification helpers that work on every API level.
    /// </summary>
    public static class NotificationCompat
    {
        /// <summary>
        /// Builds a notification.
        /// </summary>
        public class Builder
        {
            private readonly Notification _notification;

            /// <summary>
            /// Initializes a new instance of the <see cref="Builder"/> class.
            /// </summary>
            /// <param name="context">The context.</param>
            /// <param name="channelId">The channel the notification is posted to.</param>
            public Builder(Context context, string channelId)
            {
                _notification = new Notification(channelId);
            }

            /// <summary>
            /// Sets the small icon.
            /// </summary>
            /// <param name="icon">The icon's resource id.</param>
            /// <returns>This builder.</returns>
            public Builder SetSmallIcon(int icon)
            {
                _notification.Icon = icon;
                return this;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            /// <param name="title">The title.</param>
            /// <returns>This builder.</returns>
            public Builder SetContentTitle(string title)
            {
                _notification.Extras.PutString(Notification.ExtraTitle, title);
                return this;
            }

            /// <summary>
            /// Sets the text.
            /// </summary>
            /// <param name="text">The text.</param>
            /// <returns>This builder.</returns>
            public Builder SetContentText(string text)
            {
                _notification.Extras.PutString(Notification.ExtraText, text);
                return this;
            }

            /// <summary>
            /// Sets whether tapping the notification removes it.
            /// </summary>
            /// <param name="autoCancel">True when it does.</param>
            /// <returns>This builder.</returns>
            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.Flags = autoCancel ? _notification.Flags | NotificationFlags.AutoCancel : _notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            /// <summary>
            /// Sets the intent sent when the notification is tapped.
            /// </summary>
            /// <param name="intent">The pending intent.</param>
            /// <returns>This builder.</returns>
            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// Returns the notification.
            /// </summary>
            /// <returns>The notification.</returns>
            public Notification Build()
            {
                return _notification;
            }
        }
    }

    /// <summary>
    /// The notification service, through helpers that work on every API level.
    /// </summary>
    public sealed class NotificationManagerCompat
    {
        private NotificationManagerCompat()
        {
        }

        /// <summary>
        /// Returns the manager for a context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The manager.</returns>
        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Posts a notification.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="notification">The notification.</param>
        public void Notify(int id, Notification notification)
        {
            NotificationManager.FromContext(null).Notify(id, notification);
        }

        /// <summary>
        /// Removes a notification.
        /// </summary>
        /// <param name="id">The id.</param>
        public void Cancel(int id)
        {
            NotificationManager.FromContext(null).Cancel(id);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// Anchors the namespace, which the 002 code imports but uses nothing from.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Anchors the namespace, which the 002 code imports but uses nothing from.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace AndroidX.Core.View
{
    /// <summary>
    /// Anchors the namespace, which the 002 code imports but uses nothing from.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}
