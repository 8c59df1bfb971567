/*
 * Returns the Xamarin.Forms renderer attached to a visual element. If none exists yet, it creates
 * one against the current activity and attaches it.
 */
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="PlatformExtension" />.
    /// </summary>
    internal static class PlatformExtension
    {
        /// <summary>
        /// The GetOrCreateRenderer.
        /// </summary>
        /// <param name="bindable">The bindable<see cref="VisualElement"/>.</param>
        /// <returns>The <see cref="IVisualElementRenderer"/>.</returns>
        public static IVisualElementRenderer GetOrCreateRenderer(this VisualElement bindable)
        {
            var renderer = Platform.GetRenderer(bindable);
            // Storing the new renderer with SetRenderer means later calls for the same element get
            // it back instead of building another native view.
            if (renderer == null)
            {
                renderer = Platform.CreateRendererWithContext(bindable, CrossCurrentActivity.Current.Activity);
                Platform.SetRenderer(bindable, renderer);
            }

            return renderer;
        }
    }
}
