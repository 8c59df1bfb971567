using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace NorveLix.Controls
{
    /// <summary>
    /// The player's ring of progress: a circular progress bar with the colours, stroke and start value
    /// the player page sets on it.
    /// </summary>
    public class CustomProgressBar : SfCircularProgressBar
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(CustomProgressBar), 0d,
            propertyChanged: (b, o, n) => ((CustomProgressBar)b).Progress = (double)n);

        public static readonly BindableProperty ProgressFillProperty = BindableProperty.Create(nameof(ProgressFill), typeof(Color), typeof(CustomProgressBar), Color.Default,
            propertyChanged: (b, o, n) => ((CustomProgressBar)b).ProgressColor = (Color)n);

        public static readonly BindableProperty ProgressStrokeProperty = BindableProperty.Create(nameof(ProgressStroke), typeof(Color), typeof(CustomProgressBar), Color.Default,
            propertyChanged: (b, o, n) => ((CustomProgressBar)b).Bar.BackgroundColor = (Color)n);

        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(CustomProgressBar), 1d,
            propertyChanged: (b, o, n) => ((CustomProgressBar)b).Bar.HeightRequest = (double)n);

        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(string), typeof(CustomProgressBar), "Circular");

        /// <summary>
        /// Sets the progress shown at once (the start value, before Progress is bound).
        /// </summary>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Colour of the filled part of the ring.
        /// </summary>
        public Color ProgressFill
        {
            get => (Color)GetValue(ProgressFillProperty);
            set => SetValue(ProgressFillProperty, value);
        }

        /// <summary>
        /// Colour of the unfilled track of the ring.
        /// </summary>
        public Color ProgressStroke
        {
            get => (Color)GetValue(ProgressStrokeProperty);
            set => SetValue(ProgressStrokeProperty, value);
        }

        /// <summary>
        /// Thickness of the ring.
        /// </summary>
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        /// <summary>
        /// Shape of the bar; the player uses "Circular".
        /// </summary>
        public string Type
        {
            get => (string)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }
    }
}
