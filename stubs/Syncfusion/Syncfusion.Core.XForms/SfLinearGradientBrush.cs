// Stand-in for Syncfusion.XForms.Graphics.SfLinearGradientBrush (Syncfusion.Core.XForms, licensed): a
// gradient along the line from StartPoint to EndPoint.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    /// <summary>
    /// A linear gradient made of <see cref="SfGradientStop"/>s.
    /// </summary>
    public class SfLinearGradientBrush : BindableObject
    {
        /// <summary>
        /// Backs <see cref="StartPoint"/>.
        /// </summary>
        public static readonly BindableProperty StartPointProperty =
            BindableProperty.Create(nameof(StartPoint), typeof(Point), typeof(SfLinearGradientBrush), new Point(0, 0));

        /// <summary>
        /// Backs <see cref="EndPoint"/>.
        /// </summary>
        public static readonly BindableProperty EndPointProperty =
            BindableProperty.Create(nameof(EndPoint), typeof(Point), typeof(SfLinearGradientBrush), new Point(1, 1));

        /// <summary>
        /// Start of the gradient line, in fractions of the painted area.
        /// </summary>
        public Point StartPoint
        {
            get => (Point)GetValue(StartPointProperty);
            set => SetValue(StartPointProperty, value);
        }

        /// <summary>
        /// End of the gradient line, in fractions of the painted area.
        /// </summary>
        public Point EndPoint
        {
            get => (Point)GetValue(EndPointProperty);
            set => SetValue(EndPointProperty, value);
        }

        /// <summary>
        /// The colours of the gradient, in order of offset.
        /// </summary>
        public ObservableCollection<SfGradientStop> GradientStops { get; } = new ObservableCollection<SfGradientStop>();
    }
}
