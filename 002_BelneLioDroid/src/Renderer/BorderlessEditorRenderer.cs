using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

namespace BelneLio.Droid.Renderer
{
    /// <summary>
    /// Defines the <see cref="BorderlessEditorRenderer" />.
    /// </summary>
    public class BorderlessEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BorderlessEditorRenderer"/> class.
        /// </summary>
        public BorderlessEditorRenderer()
            : base(Android.App.Application.Context)
        {
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{Editor}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A transparent background removes the underline and border from the native
                // editor.
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }
    }
}
