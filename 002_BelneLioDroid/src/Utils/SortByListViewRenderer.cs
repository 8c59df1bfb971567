using NorveLix.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="SortByListViewRenderer" />.
    /// </summary>
    public class SortByListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortByListViewRenderer"/> class.
        /// </summary>
        public SortByListViewRenderer()
        : base()
        {
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{ListView}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Hides the vertical scrollbar on every list this renderer draws.
                Control.VerticalScrollBarEnabled = false;
            }
        }
    }
}
