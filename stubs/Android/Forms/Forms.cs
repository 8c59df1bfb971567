// Stand-in for Xamarin.Forms.Platform.Android (not usable on this platform): Forms.Init, which installs the
// headless platform (Android.Headless), and the ExportRenderer attribute the platform assembly carries.
using System;
using Android.Content;
using Android.Headless;
using Android.OS;

namespace Xamarin.Forms
{
    /// <summary>
    /// Starts Xamarin.Forms on Android.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// Gets a value indicating whether Xamarin.Forms has been started.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Starts Xamarin.Forms from an activity: installs the headless platform services (runtime platform
        /// "Android", the UI loop, ticker, timers, system resources, device info, dialogs) and registers the
        /// renderers exported by the loaded assemblies.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="bundle">Its saved state.</param>
        public static void Init(Context activity, Bundle bundle)
        {
            HeadlessPlatform.Init(activity);
            IsInitialized = true;
        }
    }

    /// <summary>
    /// Registers a renderer for an element type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportRendererAttribute"/> class.
        /// </summary>
        /// <param name="handler">The element type.</param>
        /// <param name="target">The renderer type.</param>
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
        }
    }
}
