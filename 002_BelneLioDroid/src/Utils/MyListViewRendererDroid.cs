using NorveLix.Controls;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="MyListViewRendererDroid" />.
    /// </summary>
    public class MyListViewRendererDroid : ListViewRenderer
    {
        /// <summary>
        /// Defines the _context.
        /// </summary>
        private Context _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="MyListViewRendererDroid"/> class.
        /// </summary>
        /// <param name="context">The context<see cref="Context"/>.</param>
        public MyListViewRendererDroid(Context context)
            : base(context)
        {
            // The context is kept in a field; this renderer otherwise behaves exactly like the
            // base renderer.
            _context = context;
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{ListView}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
        }
    }
}
