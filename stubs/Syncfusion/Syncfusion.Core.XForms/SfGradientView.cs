// Stand-in for Syncfusion.XForms.Graphics.SfGradientView (Syncfusion.Core.XForms, licensed): a view
// painted with a gradient brush.
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    /// <summary>
    /// A content view whose background is a gradient.
    /// </summary>
    public class SfGradientView : ContentView
    {
        /// <summary>
        /// Backs <see cref="BackgroundBrush"/>.
        /// </summary>
        public static readonly BindableProperty BackgroundBrushProperty =
            BindableProperty.Create(nameof(BackgroundBrush), typeof(SfLinearGradientBrush), typeof(SfGradientView));

        /// <summary>
        /// The gradient painted behind the content.
        /// </summary>
        public SfLinearGradientBrush BackgroundBrush
        {
            get => (SfLinearGradientBrush)GetValue(BackgroundBrushProperty);
            set => SetValue(BackgroundBrushProperty, value);
        }
    }
}
