// Stand-in for Mono.Android (not usable on this platform): Android.Widget, toasts (shown on the headless screen)
// and the native controls the renderers hold: text views (measured by an estimate of the wrapped text), edit texts,
// image views, the search view and the list view base. No type is named ListView here.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Headless;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A short message shown over the screen for a while.
    /// </summary>
    public class Toast
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        public ToastLength Duration { get; }

        /// <summary>
        /// Makes a toast.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="text">The text.</param>
        /// <param name="duration">The duration.</param>
        /// <returns>The toast.</returns>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        /// <summary>
        /// Shows the toast on the screen.
        /// </summary>
        public void Show()
        {
            Screen.AddToast(Text, Duration);
        }
    }

    /// <summary>
    /// How long a toast stays.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>About two seconds.</summary>
        Short = 0,

        /// <summary>About three and a half seconds.</summary>
        Long = 1,
    }

    /// <summary>
    /// A view that shows text.
    /// </summary>
    public class TextView : View
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public TextView(Context context)
            : base(context)
        {
            TextSize = Resources.DisplayMetrics.ToPixels(ComplexUnitType.Sp, 14);
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the typeface.
        /// </summary>
        public Typeface Typeface { get; set; } = Typeface.Default;

        /// <summary>
        /// Gets the text size in pixels.
        /// </summary>
        public float TextSize { get; private set; }

        /// <summary>
        /// Gets the smallest size uniform auto-sizing may use (-1 when auto-sizing is off).
        /// </summary>
        public int AutoSizeMinTextSize { get; private set; } = -1;

        /// <summary>
        /// Gets the largest size uniform auto-sizing may use (-1 when auto-sizing is off).
        /// </summary>
        public int AutoSizeMaxTextSize { get; private set; } = -1;

        /// <summary>
        /// Gets the step of uniform auto-sizing (-1 when auto-sizing is off).
        /// </summary>
        public int AutoSizeStepGranularity { get; private set; } = -1;

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="type">The buffer type.</param>
        public void SetText(string text, BufferType type)
        {
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// Sets the text size.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="size">The size.</param>
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSize = Resources.DisplayMetrics.ToPixels(unit, size);
        }

        /// <summary>
        /// Turns on uniform auto-sizing of the text between two sizes.
        /// </summary>
        /// <param name="min">The smallest size.</param>
        /// <param name="max">The largest size.</param>
        /// <param name="step">The step.</param>
        /// <param name="unit">The unit (a ComplexUnitType value).</param>
        public void SetAutoSizeTextTypeUniformWithConfiguration(int min, int max, int step, int unit)
        {
            if (min <= 0 || max < min || step <= 0)
            {
                throw new ArgumentException("Invalid auto-size configuration");
            }

            var metrics = Resources.DisplayMetrics;
            AutoSizeMinTextSize = (int)metrics.ToPixels((ComplexUnitType)unit, min);
            AutoSizeMaxTextSize = (int)metrics.ToPixels((ComplexUnitType)unit, max);
            AutoSizeStepGranularity = (int)metrics.ToPixels((ComplexUnitType)unit, step);
        }

        /// <summary>
        /// Measures the wrapped text: its lines at the width the spec allows.
        /// </summary>
        /// <param name="widthMeasureSpec">The width spec.</param>
        /// <param name="heightMeasureSpec">The height spec.</param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var maxWidth = widthMode == MeasureSpecMode.Unspecified ? double.PositiveInfinity : MeasureSpec.GetSize(widthMeasureSpec);
            var size = TextEstimate.Measure(Text, TextSize, maxWidth);
            var width = widthMode == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(widthMeasureSpec) : (int)Math.Ceiling(size.Width);
            var height = (int)Math.Ceiling(size.Height);
            if (MeasureSpec.GetMode(heightMeasureSpec) != MeasureSpecMode.Unspecified)
            {
                height = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(heightMeasureSpec) : Math.Min(height, MeasureSpec.GetSize(heightMeasureSpec));
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// How the text is stored.
        /// </summary>
        public enum BufferType
        {
            /// <summary>Plain.</summary>
            Normal = 0,

            /// <summary>Styled.</summary>
            Spannable = 1,

            /// <summary>Editable.</summary>
            Editable = 2,
        }
    }

    /// <summary>
    /// A text view the user edits.
    /// </summary>
    public class EditText : TextView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditText"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public EditText(Context context)
            : base(context)
        {
        }
    }

    /// <summary>
    /// A view that shows an image.
    /// </summary>
    public class ImageView : View
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public ImageView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Gets the colour the image is tinted with, or null.
        /// </summary>
        public Color? ColorFilter { get; private set; }

        /// <summary>
        /// Tints the image with a colour.
        /// </summary>
        /// <param name="color">The colour.</param>
        public void SetColorFilter(Color color)
        {
            ColorFilter = color;
        }
    }

    /// <summary>
    /// A search field: a magnifier icon, the query text and a close button (platform ids
    /// android:id/search_mag_icon, search_src_text, search_close_btn).
    /// </summary>
    public class SearchView : ViewGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public SearchView(Context context)
            : base(context)
        {
            AddView(new ImageView(context) { Id = Resources.IdOf("android:id/search_mag_icon") });
            AddView(new EditText(context) { Id = Resources.IdOf("android:id/search_src_text") });
            AddView(new ImageView(context) { Id = Resources.IdOf("android:id/search_close_btn") });
        }
    }

    /// <summary>
    /// The base of scrolling lists of items.
    /// </summary>
    public class AbsListView : ViewGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbsListView"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public AbsListView(Context context)
            : base(context)
        {
        }
    }
}
