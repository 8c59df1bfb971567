// Stand-in for Syncfusion.XForms.Border.SfBorder (Syncfusion.Core.XForms, licensed): a content view
// with a border colour, width and corner radius.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    /// <summary>
    /// A content view drawn inside a border.
    /// </summary>
    public class SfBorder : ContentView
    {
        /// <summary>
        /// Backs <see cref="BorderColor"/>.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);

        /// <summary>
        /// Backs <see cref="BorderWidth"/>.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);

        /// <summary>
        /// Backs <see cref="CornerRadius"/>.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));

        /// <summary>
        /// Colour of the border line.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Width of the border line.
        /// </summary>
        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        /// <summary>
        /// Radius of each corner (left = top-left, top = top-right, right = bottom-right, bottom = bottom-left).
        /// </summary>
        public Thickness CornerRadius
        {
            get => (Thickness)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
