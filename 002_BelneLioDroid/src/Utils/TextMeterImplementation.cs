using Android;
using Android.App;
using Android.Graphics;
using Android.Widget;
using NorveLix.Controls;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="TextMeterImplementation" />.
    /// </summary>
    public class TextMeterImplementation : ITextMeter
    {
        /// <summary>
        /// Defines the textTypeface.
        /// </summary>
        private Android.Graphics.Typeface textTypeface;

        /// <summary>
        /// The GetDensity.
        /// </summary>
        /// <returns>The <see cref="float"/>.</returns>
        public float GetDensity()
        {
            return Application.Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// The MeasureTextSize.
        /// </summary>
        /// <param name="text">The text<see cref="string"/>.</param>
        /// <param name="width">The width<see cref="double"/>.</param>
        /// <param name="fontSize">The fontSize<see cref="double"/>.</param>
        /// <param name="fontName">The fontName<see cref="string"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        public double MeasureTextSize(string text, double width, double fontSize, string fontName = null)
        {
            var tv = new TextView(Application.Context)
            {
                Typeface = GetTypeface(fontName)
            };
            tv.SetText(text, TextView.BufferType.Normal);
            // The size is set in dip, so it matches the density-independent units of the width
            // passed in.
            tv.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)fontSize);

            // The text wraps at the given width, and the height is left free so all lines are
            // measured.
            var measureAtWidth = Android.Views.View.MeasureSpec.MakeMeasureSpec((int)(width * GetDensity()), Android.Views.MeasureSpecMode.AtMost);
            var measureAtMost = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified);
            tv.Measure(measureAtWidth, measureAtMost);

            // Pixels are turned back into dp, and 5 is added as padding: 100 px at density 2.0
            // gives 55.
            return tv.MeasuredHeight / GetDensity() + 5;
        }

        /// <summary>
        /// The GetTypeface.
        /// </summary>
        /// <param name="fontName">The fontName<see cref="string"/>.</param>
        /// <returns>The <see cref="Typeface"/>.</returns>
        private Typeface GetTypeface(string fontName)
        {
            if (fontName == null)
            {
              return Typeface.Default;
            }

            // Only the first non-null font name is turned into a typeface; later calls reuse that
            // cached typeface even when a different name is passed.
            if (textTypeface == null)
            {
                textTypeface = Typeface.Create(fontName, TypefaceStyle.Normal);
            }

            return textTypeface;
        }
    }
}
