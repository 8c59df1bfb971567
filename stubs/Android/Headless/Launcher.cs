// Stand-in for the Android activity manager and home screen (not usable on this platform): starts activities from
// intents (launch modes, ClearTop/SingleTop, OnNewIntent), keeps the task's activity stack, and moves the
// foreground activity through its lifecycle when the user goes home, comes back or an activity finishes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Headless
{
    /// <summary>
    /// The system side of activities: launching, the activity stack, home and recents.
    /// </summary>
    public static class Launcher
    {
        private static readonly List<Activity> _stack = new List<Activity>();
        private static readonly Instrumentation _instrumentation = new Instrumentation();
        private static Intent _launchIntent;

        /// <summary>
        /// The phone's Firebase registration token (one per phone).
        /// </summary>
        private static readonly string RegistrationToken = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Gets the activity on top of the task (in the foreground unless the user went home), or null.
        /// </summary>
        public static Activity Activity => Invoke(() => _stack.LastOrDefault());

        /// <summary>
        /// Gets a value indicating whether the top activity is in the foreground.
        /// </summary>
        public static bool IsForeground => Invoke(() => _stack.LastOrDefault()?.State == ActivityState.Resumed);

        /// <summary>
        /// Returns the activity an assembly declares with [Activity(MainLauncher = true)].
        /// </summary>
        /// <param name="assembly">The application assembly.</param>
        /// <returns>The activity type.</returns>
        public static Type FindMainLauncher(Assembly assembly)
        {
            var type = assembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return type ?? throw new InvalidOperationException("No activity with [Activity(MainLauncher = true)] in " + assembly.GetName().Name);
        }

        /// <summary>
        /// Launches an application from the home screen: starts its main launcher activity.
        /// </summary>
        /// <param name="assembly">The application assembly.</param>
        public static void Launch(Assembly assembly)
        {
            var intent = new Intent(Intent.ActionMain) { Component = new ComponentName(Application.Context, FindMainLauncher(assembly)) }
                .AddCategory(Intent.CategoryLauncher)
                .AddFlags(ActivityFlags.NewTask);
            Invoke<object>(() =>
            {
                _launchIntent = intent;
                return null;
            });
            DeliverRegistrationToken(assembly);
            StartActivity(intent.Copy());
        }

        /// <summary>
        /// Firebase hands the app's messaging service the phone's registration token when the app starts.
        /// </summary>
        private static void DeliverRegistrationToken(Assembly assembly)
        {
            var type = assembly.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
            if (type != null)
            {
                var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
                service.OnCreate();
                service.OnNewToken(RegistrationToken);
            }
        }

        /// <summary>
        /// Starts the activity an intent names, the way the activity manager does: an instance on top that
        /// is single-top (flag or launch mode) gets OnNewIntent; ClearTop finishes what is above an existing
        /// instance (and, for a standard activity, the instance itself); otherwise a new instance is created
        /// (OnCreate, OnStart, OnResume) over the current one, which is paused and stopped.
        /// </summary>
        /// <param name="intent">The intent.</param>
        public static void StartActivity(Intent intent)
        {
            Invoke<object>(() =>
            {
                Start(intent);
                return null;
            });
        }

        /// <summary>
        /// Goes to the home screen: the foreground activity is paused and stopped.
        /// </summary>
        public static void Home()
        {
            Invoke<object>(() =>
            {
                var top = _stack.LastOrDefault();
                if (top != null)
                {
                    Background(top);
                }

                return null;
            });
        }

        /// <summary>
        /// Comes back to the application (recents or its icon): the top activity is restarted and resumed,
        /// or, when the task is empty, the launcher activity is started again.
        /// </summary>
        public static void Resume()
        {
            Invoke<object>(() =>
            {
                var top = _stack.LastOrDefault();
                if (top != null)
                {
                    Foreground(top);
                }
                else if (_launchIntent != null)
                {
                    Start(_launchIntent.Copy());
                }

                return null;
            });
        }

        /// <summary>
        /// Pauses, stops and destroys an activity and brings the one below it to the foreground.
        /// </summary>
        /// <param name="activity">The activity.</param>
        internal static void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Destroyed)
            {
                return;
            }

            var wasTop = _stack.LastOrDefault() == activity;
            var wasForeground = activity.State == ActivityState.Resumed;
            Background(activity);
            _instrumentation.CallActivityOnDestroy(activity);
            _stack.Remove(activity);
            if (wasTop && wasForeground && _stack.Count > 0)
            {
                Foreground(_stack[_stack.Count - 1]);
            }
        }

        private static void Start(Intent intent)
        {
            var type = intent.Component?.Type ?? throw new InvalidOperationException("No Activity found to handle Intent { act=" + intent.Action + " }");
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || mode != LaunchMode.Multiple;
            var clearTop = intent.Flags.HasFlag(ActivityFlags.ClearTop) || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance;
            var existing = _stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (existing != null && clearTop)
            {
                while (_stack[_stack.Count - 1] != existing)
                {
                    Destroy(_stack[_stack.Count - 1]);
                }
            }

            var top = _stack.LastOrDefault();
            if (existing != null && existing == top && singleTop)
            {
                if (existing.State == ActivityState.Resumed)
                {
                    _instrumentation.CallActivityOnPause(existing);
                }

                _instrumentation.CallActivityOnNewIntent(existing, intent);
                Foreground(existing);
                return;
            }

            if (existing != null && existing == top && clearTop)
            {
                Destroy(existing);
                top = _stack.LastOrDefault();
            }

            if (top != null)
            {
                Background(top);
            }

            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            _stack.Add(activity);
            try
            {
                _instrumentation.CallActivityOnCreate(activity, null);
                Foreground(activity);
            }
            catch
            {
                // The process dies with an activity that crashes while it starts.
                _stack.Remove(activity);
                throw;
            }
        }

        private static void Foreground(Activity activity)
        {
            if (activity.State == ActivityState.Stopped)
            {
                _instrumentation.CallActivityOnRestart(activity);
            }

            if (activity.State != ActivityState.Paused && activity.State != ActivityState.Resumed)
            {
                _instrumentation.CallActivityOnStart(activity);
            }

            if (activity.State != ActivityState.Resumed)
            {
                _instrumentation.CallActivityOnResume(activity);
            }
        }

        private static void Background(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
            {
                _instrumentation.CallActivityOnPause(activity);
            }

            if (activity.State != ActivityState.Stopped && activity.State != ActivityState.Destroyed && activity.State != ActivityState.New)
            {
                _instrumentation.CallActivityOnStop(activity);
            }
        }

        private static T Invoke<T>(Func<T> func)
        {
            return MainLoop.Main.Invoke(func);
        }
    }
}
