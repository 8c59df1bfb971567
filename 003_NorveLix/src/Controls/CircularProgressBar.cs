using Xamarin.Forms;

namespace Xamarin.Forms.Controls
{
    /// <summary>
    /// A ring that fills with Progress (0 to 100) in Color, drawn with a line Stroke wide; the
    /// playlist card shows a download's progress with it.
    /// </summary>
    public class CircularProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(CircularProgressBar), 0.0,
                coerceValue: (bindable, value) => System.Math.Max(0.0, System.Math.Min(100.0, (double)value)));

        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(double), typeof(CircularProgressBar), 3.0);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(CircularProgressBar), Color.Default);

        /// <summary>
        /// How full the ring is, in percent; values outside 0 to 100 are held at the nearer end.
        /// </summary>
        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        /// <summary>
        /// The width of the ring's line.
        /// </summary>
        public double Stroke
        {
            get => (double)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        /// <summary>
        /// The colour of the filled part of the ring.
        /// </summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
