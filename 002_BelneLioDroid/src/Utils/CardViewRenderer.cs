using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="CardViewRenderer" />.
    /// </summary>
    internal class CardViewRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Defines the _cellCore.
        /// </summary>
        private Android.Views.View _cellCore;

        /// <summary>
        /// Defines the _unselectedBackground.
        /// </summary>
        private Drawable _unselectedBackground;

        /// <summary>
        /// Defines the _selected.
        /// </summary>
        private bool _selected;

        /// <summary>
        /// The GetCellCore.
        /// </summary>
        /// <param name="item">The item<see cref="Cell"/>.</param>
        /// <param name="convertView">The convertView<see cref="Android.Views.View"/>.</param>
        /// <param name="parent">The parent<see cref="ViewGroup"/>.</param>
        /// <param name="context">The context<see cref="Context"/>.</param>
        /// <returns>The <see cref="Android.Views.View"/>.</returns>
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            // The view is kept in a field for later use by this renderer; nothing else happens
            // here.
            _cellCore = base.GetCellCore(item, convertView, parent, context);
            return _cellCore;
        }

        /// <summary>
        /// The OnCellPropertyChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="args">The args<see cref="PropertyChangedEventArgs"/>.</param>
        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only forwards to the base class, so cell property changes are handled exactly as in
            // the default renderer.
            base.OnCellPropertyChanged(sender, args);
        }
    }
}
