// Stand-in for Mono.Android (not usable on this platform): Android.App, activities with their lifecycle, the
// application and service bases, dialogs (shown on the headless screen), notifications, channels, pending intents
// and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Headless;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the application.
    /// </summary>
    public class Activity : Context
    {
        private readonly Window _window = new Window();

        /// <summary>
        /// Gets the view that has the focus (the window's content while a field is focused), or null.
        /// </summary>
        public View CurrentFocus => Android.Headless.HeadlessPlatform.Focused != null ? _window.DecorView : null;

        /// <summary>
        /// Gets or sets the intent that started the activity.
        /// </summary>
        public Intent Intent { get; set; }

        /// <summary>
        /// Gets a value indicating whether the activity is finishing.
        /// </summary>
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Gets the lifecycle state.
        /// </summary>
        internal ActivityState State { get; private set; } = ActivityState.New;

        /// <summary>
        /// Called when the user presses back; finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Called with the result of a permission request.
        /// </summary>
        /// <param name="requestCode">The request code.</param>
        /// <param name="permissions">The permissions asked for.</param>
        /// <param name="grantResults">The results.</param>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// Finishes the activity: it is paused, stopped and destroyed on the UI loop.
        /// </summary>
        public void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            MainLoop.Main.Post(() => Launcher.Destroy(this));
        }

        /// <summary>
        /// Called when the activity is created.
        /// </summary>
        /// <param name="savedInstanceState">The saved state, or null.</param>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Called when the activity becomes visible.
        /// </summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Called when a stopped activity starts again.
        /// </summary>
        protected virtual void OnRestart()
        {
        }

        /// <summary>
        /// Called when the activity comes to the foreground.
        /// </summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Called when the activity leaves the foreground.
        /// </summary>
        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// Called when the activity is no longer visible.
        /// </summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// Called before the activity is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called when an activity on top of its task is started again with a new intent.
        /// </summary>
        /// <param name="intent">The new intent.</param>
        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// Moves the activity to a lifecycle state, calling the callback that belongs to the step.
        /// </summary>
        /// <param name="state">The new state.</param>
        /// <param name="bundle">The saved state passed to OnCreate.</param>
        internal void Perform(ActivityState state, Bundle bundle = null)
        {
            State = state;
            switch (state)
            {
                case ActivityState.Created:
                    OnCreate(bundle);
                    break;
                case ActivityState.Started:
                    OnStart();
                    break;
                case ActivityState.Restarted:
                    OnRestart();
                    break;
                case ActivityState.Resumed:
                    OnResume();
                    break;
                case ActivityState.Paused:
                    OnPause();
                    break;
                case ActivityState.Stopped:
                    OnStop();
                    break;
                case ActivityState.Destroyed:
                    OnDestroy();
                    break;
            }
        }

        /// <summary>
        /// Delivers a new intent.
        /// </summary>
        /// <param name="intent">The intent.</param>
        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }
    }

    /// <summary>
    /// The steps of an activity's lifecycle.
    /// </summary>
    internal enum ActivityState
    {
        New,
        Created,
        Started,
        Restarted,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    /// <summary>
    /// Drives activities through their lifecycle, the way the system does.
    /// </summary>
    public class Instrumentation
    {
        /// <summary>
        /// Calls OnCreate.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="icicle">The saved state, or null.</param>
        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.Perform(ActivityState.Created, icicle);
        }

        /// <summary>
        /// Calls OnStart.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnStart(Activity activity)
        {
            activity.Perform(ActivityState.Started);
        }

        /// <summary>
        /// Calls OnRestart.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnRestart(Activity activity)
        {
            activity.Perform(ActivityState.Restarted);
        }

        /// <summary>
        /// Calls OnResume.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnResume(Activity activity)
        {
            activity.Perform(ActivityState.Resumed);
        }

        /// <summary>
        /// Calls OnPause.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnPause(Activity activity)
        {
            activity.Perform(ActivityState.Paused);
        }

        /// <summary>
        /// Calls OnStop.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnStop(Activity activity)
        {
            activity.Perform(ActivityState.Stopped);
        }

        /// <summary>
        /// Calls OnDestroy.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void CallActivityOnDestroy(Activity activity)
        {
            activity.Perform(ActivityState.Destroyed);
        }

        /// <summary>
        /// Calls OnNewIntent.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="intent">The intent.</param>
        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            activity.PerformNewIntent(intent);
        }
    }

    /// <summary>
    /// The application; its static context is usable before any activity exists.
    /// </summary>
    public class Application : Context
    {
        private static readonly Application _instance = new Application();

        /// <summary>
        /// Gets the application context.
        /// </summary>
        public static Context Context => _instance;
    }

    /// <summary>
    /// A component that runs without a screen.
    /// </summary>
    public class Service : Context
    {
        /// <summary>
        /// Called when the service is created.
        /// </summary>
        public virtual void OnCreate()
        {
        }

    }

    /// <summary>
    /// A window shown over the activity; its content view is shown on the headless screen as an overlay.
    /// </summary>
    public class Dialog
    {
        private readonly List<int> _features = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Dialog"/> class.
        /// </summary>
        /// <param name="context">The activity context.</param>
        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Gets the dialog's window.
        /// </summary>
        public Window Window { get; } = new Window();

        /// <summary>
        /// Gets a value indicating whether the dialog is showing.
        /// </summary>
        public bool IsShowing { get; private set; }

        /// <summary>
        /// Gets a value indicating whether back cancels the dialog.
        /// </summary>
        internal bool Cancelable { get; private set; } = true;

        /// <summary>
        /// Gets the content view.
        /// </summary>
        internal View ContentView { get; private set; }

        /// <summary>
        /// Asks for a window feature; must come before the content is set.
        /// </summary>
        /// <param name="featureId">The feature, e.g. (int)WindowFeatures.NoTitle.</param>
        /// <returns>True when the feature is granted.</returns>
        public bool RequestWindowFeature(int featureId)
        {
            if (ContentView != null)
            {
                throw new InvalidOperationException("requestFeature() must be called before adding content");
            }

            _features.Add(featureId);
            return true;
        }

        /// <summary>
        /// Sets whether back cancels the dialog.
        /// </summary>
        /// <param name="flag">True when it does.</param>
        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        /// <summary>
        /// Sets the content view; the view must not have a parent.
        /// </summary>
        /// <param name="view">The view.</param>
        public void SetContentView(View view)
        {
            Window.DecorView.RemoveAllViews();
            Window.DecorView.AddView(view);
            ContentView = view;
        }

        /// <summary>
        /// Shows the dialog on the screen.
        /// </summary>
        public void Show()
        {
            if (IsShowing)
            {
                return;
            }

            IsShowing = true;
            HeadlessPlatform.ShowOverlay(this);
        }

        /// <summary>
        /// Takes the dialog off the screen.
        /// </summary>
        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }

            IsShowing = false;
            HeadlessPlatform.HideOverlay(this);
        }

        /// <summary>
        /// Cancels the dialog (as back does when it is cancelable).
        /// </summary>
        public void Cancel()
        {
            Dismiss();
        }
    }

    /// <summary>
    /// A notification to post.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// The extras key of the title.
        /// </summary>
        public const string ExtraTitle = "android.title";

        /// <summary>
        /// The extras key of the text.
        /// </summary>
        public const string ExtraText = "android.text";

        /// <summary>
        /// Initializes a new instance of the <see cref="Notification"/> class.
        /// </summary>
        /// <param name="channelId">The channel.</param>
        internal Notification(string channelId)
        {
            ChannelId = channelId;
        }

        /// <summary>
        /// Gets the channel.
        /// </summary>
        public string ChannelId { get; }

        /// <summary>
        /// Gets the extras (title and text).
        /// </summary>
        public Bundle Extras { get; } = new Bundle();

        /// <summary>
        /// Gets or sets the intent sent when the notification is tapped.
        /// </summary>
        public PendingIntent ContentIntent { get; set; }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        public NotificationFlags Flags { get; set; }

        /// <summary>
        /// Gets or sets the small icon's resource id.
        /// </summary>
        public int Icon { get; set; }
    }

    /// <summary>
    /// Notification flags.
    /// </summary>
    [Flags]
    public enum NotificationFlags
    {
        /// <summary>Removed from the tray when tapped.</summary>
        AutoCancel = 16,
    }

    /// <summary>
    /// A category of notifications the user can control.
    /// </summary>
    public class NotificationChannel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationChannel"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The user-visible name.</param>
        /// <param name="importance">The importance.</param>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the importance.
        /// </summary>
        public NotificationImportance Importance { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// The importance of a channel.
    /// </summary>
    public enum NotificationImportance
    {
        /// <summary>Not shown.</summary>
        None = 0,

        /// <summary>Minimal.</summary>
        Min = 1,

        /// <summary>Low (no sound).</summary>
        Low = 2,

        /// <summary>Default.</summary>
        Default = 3,

        /// <summary>High (heads-up).</summary>
        High = 4,

        /// <summary>Max.</summary>
        Max = 5,
    }

    /// <summary>
    /// The notification service: channels and the tray (shown on the headless screen).
    /// </summary>
    public class NotificationManager
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        private NotificationManager()
        {
        }

        /// <summary>
        /// Gets the one notification service of the phone.
        /// </summary>
        internal static NotificationManager Instance { get; } = new NotificationManager();

        /// <summary>
        /// Returns the notification service.
        /// </summary>
        /// <param name="context">A context.</param>
        /// <returns>The service.</returns>
        public static NotificationManager FromContext(Context context)
        {
            return Instance;
        }

        /// <summary>
        /// Creates (or updates) a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
            {
                _channels[channel.Id] = channel;
            }
        }

        /// <summary>
        /// Returns a channel.
        /// </summary>
        /// <param name="channelId">The id.</param>
        /// <returns>The channel, or null when none was created.</returns>
        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels)
            {
                return channelId != null && _channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        /// <summary>
        /// Posts a notification to the tray, replacing one with the same id. From Android 8 on, a
        /// notification whose channel does not exist is not shown.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="notification">The notification.</param>
        public void Notify(int id, Notification notification)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && GetNotificationChannel(notification.ChannelId) == null)
            {
                Log.Error("NotificationService", "No Channel found for channelId=" + notification.ChannelId + ", id=" + id);
                return;
            }

            Screen.PostNotification(id, notification);
        }

        /// <summary>
        /// Removes a notification from the tray.
        /// </summary>
        /// <param name="id">The id.</param>
        public void Cancel(int id)
        {
            Screen.CancelNotification(id);
        }
    }

    /// <summary>
    /// An intent handed to another party (the notification tray) to be sent later.
    /// </summary>
    public sealed class PendingIntent
    {
        private static readonly List<(int RequestCode, PendingIntent Pending)> _registry = new List<(int, PendingIntent)>();

        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>
        /// Gets the intent that is sent.
        /// </summary>
        internal Intent Intent { get; }

        /// <summary>
        /// Returns the pending intent that starts an activity. One with the same request code and
        /// target is reused; UpdateCurrent replaces its extras, CancelCurrent replaces it.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="requestCode">The request code.</param>
        /// <param name="intent">The intent.</param>
        /// <param name="flags">The flags.</param>
        /// <returns>The pending intent, or null for NoCreate when none exists.</returns>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (_registry)
            {
                var index = _registry.FindIndex(e => e.RequestCode == requestCode && e.Pending.Intent.FilterEquals(intent));
                if (index >= 0 && flags.HasFlag(PendingIntentFlags.CancelCurrent))
                {
                    _registry.RemoveAt(index);
                    index = -1;
                }

                if (index >= 0)
                {
                    var existing = _registry[index].Pending;
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    {
                        existing.Intent.ReplaceExtras(intent);
                    }

                    return existing;
                }

                if (flags.HasFlag(PendingIntentFlags.NoCreate))
                {
                    return null;
                }

                var created = new PendingIntent(intent.Copy());
                _registry.Add((requestCode, created));
                return created;
            }
        }

        /// <summary>
        /// Sends the intent: starts its activity.
        /// </summary>
        public void Send()
        {
            Launcher.StartActivity(Intent.Copy());
        }
    }

    /// <summary>
    /// Flags of a pending intent.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        /// <summary>Return null when no such pending intent exists.</summary>
        NoCreate = 0x20000000,

        /// <summary>Replace an existing pending intent.</summary>
        CancelCurrent = 0x10000000,

        /// <summary>Keep an existing pending intent and replace its extras.</summary>
        UpdateCurrent = 0x08000000,

        /// <summary>The intent cannot be changed by the sender.</summary>
        Immutable = 0x04000000,
    }

    /// <summary>
    /// Declares an activity (manifest entry).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the icon resource.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the round icon resource.
        /// </summary>
        public string RoundIcon { get; set; }

        /// <summary>
        /// Gets or sets the theme resource.
        /// </summary>
        public string Theme { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the launcher starts this activity.
        /// </summary>
        public bool MainLauncher { get; set; }

        /// <summary>
        /// Gets or sets the configuration changes the activity handles itself.
        /// </summary>
        public ConfigChanges ConfigurationChanges { get; set; }

        /// <summary>
        /// Gets or sets the launch mode.
        /// </summary>
        public LaunchMode LaunchMode { get; set; }

        /// <summary>
        /// Gets or sets the screen orientation.
        /// </summary>
        public ScreenOrientation ScreenOrientation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether other applications may start the activity.
        /// </summary>
        public bool Exported { get; set; }

        /// <summary>
        /// Gets or sets the Java name of the activity.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Declares a service (manifest entry).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the Java name of the service.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether other applications may bind the service.
        /// </summary>
        public bool Exported { get; set; }
    }

    /// <summary>
    /// Declares the intents a component receives (manifest entry).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntentFilterAttribute"/> class.
        /// </summary>
        /// <param name="actions">The actions.</param>
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        public string[] Actions { get; }

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        public string[] Categories { get; set; }
    }
}
