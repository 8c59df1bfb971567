// Stand-in for Mono.Android (not usable on this platform): Android.Content, Android.Content.PM and
// Android.Content.Res: contexts, intents (with extras, flags and the activity they start), manifest enums and
// resources (display metrics and platform ids).
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    /// <summary>
    /// The interface to the application environment.
    /// </summary>
    public class Context
    {
        /// <summary>
        /// The name of the notification manager service.
        /// </summary>
        public const string NotificationService = "notification";

        /// <summary>
        /// The name of the input method (on-screen keyboard) service.
        /// </summary>
        public const string InputMethodService = "input_method";

        /// <summary>
        /// Gets the resources of the application.
        /// </summary>
        public virtual Res.Resources Resources => Res.Resources.System;

        /// <summary>
        /// Returns a system service by name.
        /// </summary>
        /// <param name="name">The service name, e.g. <see cref="NotificationService"/>.</param>
        /// <returns>The service, or null when this platform has none of that name.</returns>
        public virtual object GetSystemService(string name)
        {
            return name == NotificationService ? NotificationManager.Instance
                : name == InputMethodService ? Android.Views.InputMethods.InputMethodManager.Instance : (object)null;
        }

    }

    /// <summary>
    /// The activity class an explicit intent names.
    /// </summary>
    public sealed class ComponentName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentName"/> class.
        /// </summary>
        /// <param name="pkg">The package context.</param>
        /// <param name="cls">The component's class.</param>
        public ComponentName(Context pkg, Type cls)
        {
            ClassName = cls.FullName;
            Type = cls;
        }

        /// <summary>
        /// Gets the class name.
        /// </summary>
        public string ClassName { get; }

        /// <summary>
        /// Gets the component's class.
        /// </summary>
        internal Type Type { get; }
    }

    /// <summary>
    /// A description of an activity to start, with its extras.
    /// </summary>
    public class Intent
    {
        /// <summary>
        /// The action of an application's entry point.
        /// </summary>
        public const string ActionMain = "android.intent.action.MAIN";

        /// <summary>
        /// The category of the launcher's entry points.
        /// </summary>
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        /// <summary>
        /// Initializes a new instance of the <see cref="Intent"/> class.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Intent"/> class with an action.
        /// </summary>
        /// <param name="action">The action.</param>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Intent"/> class for an activity class.
        /// </summary>
        /// <param name="packageContext">The context of the calling package.</param>
        /// <param name="type">The activity class.</param>
        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the component the intent starts.
        /// </summary>
        public ComponentName Component { get; set; }

        /// <summary>
        /// Gets the categories.
        /// </summary>
        public ICollection<string> Categories { get; } = new List<string>();

        /// <summary>
        /// Gets the launch flags.
        /// </summary>
        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// Gets the extras (null when there are none).
        /// </summary>
        public Bundle Extras { get; private set; }

        /// <summary>
        /// Adds launch flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <returns>This intent.</returns>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Adds a category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>This intent.</returns>
        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        /// <summary>
        /// Adds a string extra.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>This intent.</returns>
        public Intent PutExtra(string name, string value)
        {
            Extras ??= new Bundle();
            Extras.PutString(name, value);
            return this;
        }

        /// <summary>
        /// Returns a string extra.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The value, or null when the intent has no such extra.</returns>
        public string GetStringExtra(string name)
        {
            return Extras?.GetString(name);
        }

        /// <summary>
        /// Replaces all extras with those of another intent.
        /// </summary>
        /// <param name="src">The intent whose extras are copied.</param>
        /// <returns>This intent.</returns>
        public Intent ReplaceExtras(Intent src)
        {
            Extras = src.Extras == null ? null : new Bundle(src.Extras);
            return this;
        }

        /// <summary>
        /// Tells whether two intents name the same target (action, component and categories; extras do not count).
        /// </summary>
        /// <param name="other">The other intent.</param>
        /// <returns>True when they do.</returns>
        public bool FilterEquals(Intent other)
        {
            return other != null
                && Action == other.Action
                && Component?.ClassName == other.Component?.ClassName
                && new HashSet<string>(Categories).SetEquals(other.Categories);
        }

        /// <summary>
        /// Returns a copy of this intent.
        /// </summary>
        /// <returns>The copy.</returns>
        internal Intent Copy()
        {
            var copy = new Intent(Action) { Component = Component, Flags = Flags };
            foreach (var category in Categories)
            {
                copy.Categories.Add(category);
            }

            return copy.ReplaceExtras(this);
        }
    }

    /// <summary>
    /// Flags that say how an intent starts an activity.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>Finish the activities above an existing instance of the target.</summary>
        ClearTop = 0x04000000,

        /// <summary>Do not start a new instance when the target is already on top.</summary>
        SingleTop = 0x20000000,

        /// <summary>Start the activity in a new task.</summary>
        NewTask = 0x10000000,
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// Configuration changes an activity handles itself (manifest attribute).
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        /// <summary>The locale.</summary>
        Locale = 0x0004,

        /// <summary>The keyboard availability.</summary>
        KeyboardHidden = 0x0020,

        /// <summary>The screen orientation.</summary>
        Orientation = 0x0080,

        /// <summary>The screen layout.</summary>
        ScreenLayout = 0x0100,

        /// <summary>The UI mode (e.g. night mode).</summary>
        UiMode = 0x0200,

        /// <summary>The screen size.</summary>
        ScreenSize = 0x0400,

        /// <summary>The smallest screen size.</summary>
        SmallestScreenSize = 0x0800,

        /// <summary>The display density.</summary>
        Density = 0x1000,
    }

    /// <summary>
    /// How an activity is launched (manifest attribute).
    /// </summary>
    public enum LaunchMode
    {
        /// <summary>A new instance on every launch.</summary>
        Multiple = 0,

        /// <summary>An instance on top receives the intent in OnNewIntent.</summary>
        SingleTop = 1,

        /// <summary>One instance per task.</summary>
        SingleTask = 2,

        /// <summary>One instance, alone in its task.</summary>
        SingleInstance = 3,
    }

    /// <summary>
    /// The screen orientation an activity asks for (manifest attribute).
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>No preference.</summary>
        Unspecified = -1,

        /// <summary>Landscape.</summary>
        Landscape = 0,

        /// <summary>Portrait.</summary>
        Portrait = 1,
    }

    /// <summary>
    /// The result of a permission request.
    /// </summary>
    public enum Permission
    {
        /// <summary>Denied.</summary>
        Denied = -1,

        /// <summary>Granted.</summary>
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The resources of the application: display metrics and resource ids by name.
    /// </summary>
    public class Resources
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>
        /// Gets the resources of the system (the phone's display: 1080 x 2340 pixels at density 2.625).
        /// </summary>
        public static Resources System { get; } = new Resources();

        /// <summary>
        /// Gets the display metrics.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            WidthPixels = 1080,
            HeightPixels = 2340,
            Density = 2.625f,
            ScaledDensity = 2.625f,
        };

        /// <summary>
        /// Returns the id of a resource by name.
        /// </summary>
        /// <param name="name">The name, either "package:type/entry" or a bare entry.</param>
        /// <param name="defType">The type used when the name has none.</param>
        /// <param name="defPackage">The package used when the name has none.</param>
        /// <returns>The id, or 0 when no such resource exists.</returns>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var full = name;
            if (!full.Contains(':'))
            {
                full = defPackage + ":" + full;
            }

            if (!full.Contains('/'))
            {
                full = full.Replace(":", ":" + defType + "/");
            }

            lock (_ids)
            {
                return _ids.TryGetValue(full, out var id) ? id : 0;
            }
        }

        /// <summary>
        /// Returns the id of a platform resource, giving it one when it has none yet.
        /// </summary>
        /// <param name="fullName">The full name, "package:type/entry".</param>
        /// <returns>The id.</returns>
        internal static int IdOf(string fullName)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(fullName, out var id))
                {
                    id = 0x01020000 + _ids.Count + 1;
                    _ids[fullName] = id;
                }

                return id;
            }
        }
    }
}
