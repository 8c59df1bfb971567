// Stand-in for Syncfusion.XForms.Graphics.SfGradientStop (Syncfusion.Core.XForms, licensed): one colour
// of a gradient and where it sits.
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    /// <summary>
    /// A colour at an offset along a gradient.
    /// </summary>
    public class SfGradientStop : BindableObject
    {
        /// <summary>
        /// Backs <see cref="Color"/>.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SfGradientStop), Color.Default);

        /// <summary>
        /// Backs <see cref="Offset"/>.
        /// </summary>
        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(double), typeof(SfGradientStop), 0d);

        /// <summary>
        /// Colour at this stop.
        /// </summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Position of the stop along the gradient, 0 to 1.
        /// </summary>
        public double Offset
        {
            get => (double)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }
    }
}
