/*
 * Tints the magnifier and close icons inside the native Android SearchView to match the app theme.
 * The tint is #146999 under the light theme and white otherwise. The colours are set when the
 * element changes. They are then updated by a handler on Application.Current.RequestedThemeChanged
 * that captures the two icon views.
 */
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Core.Widget;
using NorveLix.Controls;
using NorveLix.Services;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AutoSizeTextType = AndroidX.Core.Widget.AutoSizeTextType;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="MySearchBarRenderer" />.
    /// </summary>
    public class MySearchBarRenderer : SearchBarRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MySearchBarRenderer"/> class.
        /// </summary>
        /// <param name="context">The context<see cref="Context"/>.</param>
        public MySearchBarRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{SearchBar}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            // The icons are found by their framework resource names. If a lookup fails, the icon
            // is null and the null-conditional calls skip it.
            var icon = Control?.FindViewById(Control.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null)) as ImageView;
            // Any theme other than Light, including Unspecified, gets the white tint here.
            icon?.SetColorFilter(Application.Current.RequestedTheme == OSAppTheme.Light ? Color.FromHex("#146999").ToAndroid() : Color.FromHex("#FFFFFF").ToAndroid());
            var id = Control.Resources.GetIdentifier("android:id/search_close_btn", null, null);
            var closeIcon = Control?.FindViewById(id) as ImageView;
            closeIcon?.SetColorFilter(Application.Current.RequestedTheme == OSAppTheme.Light ? Color.FromHex("#146999").ToAndroid() : Color.FromHex("#FFFFFF").ToAndroid());

            // Each call adds another handler that holds the icon views found in that call.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                // This test is for Dark, so Unspecified gets the blue tint here, unlike the first
                // setup above.
                if (a.RequestedTheme == OSAppTheme.Dark)
                {
                    icon?.SetColorFilter(Color.FromHex("#FFFFFF").ToAndroid());
                    closeIcon?.SetColorFilter(Color.FromHex("#FFFFFF").ToAndroid());
                }
                else
                {
                    icon?.SetColorFilter(Color.FromHex("#146999").ToAndroid());
                    closeIcon?.SetColorFilter(Color.FromHex("#146999").ToAndroid());
                }
            };
        }
    }
}
