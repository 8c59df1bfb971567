// Stand-in for Syncfusion.XForms.ProgressBar (Syncfusion.SfProgressBar.XForms, licensed): the shared part of
// the linear and circular progress bars, drawn as a Xamarin.Forms ProgressBar filled by
// (Progress - Minimum) / (Maximum - Minimum).
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// A progress value between <see cref="Minimum"/> and <see cref="Maximum"/>, shown as a filled bar.
    /// </summary>
    public abstract class ProgressBarBase : ContentView
    {
        /// <summary>
        /// Backs <see cref="Minimum"/>.
        /// </summary>
        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(ProgressBarBase), 0d,
                propertyChanged: (b, o, n) => ((ProgressBarBase)b).UpdateBar());

        /// <summary>
        /// Backs <see cref="Maximum"/>.
        /// </summary>
        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(ProgressBarBase), 100d,
                propertyChanged: (b, o, n) => ((ProgressBarBase)b).UpdateBar());

        /// <summary>
        /// Backs <see cref="Progress"/>.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d,
                propertyChanged: (b, o, n) => ((ProgressBarBase)b).UpdateBar());

        /// <summary>
        /// Backs <see cref="ProgressColor"/>.
        /// </summary>
        public static readonly BindableProperty ProgressColorProperty =
            BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(ProgressBarBase), Color.Default,
                propertyChanged: (b, o, n) => ((ProgressBarBase)b).Bar.ProgressColor = (Color)n);

        /// <summary>
        /// Backs <see cref="AnimationDuration"/>.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty =
            BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(ProgressBarBase), 0d);

        /// <summary>
        /// Creates an empty bar.
        /// </summary>
        protected ProgressBarBase()
        {
            Bar = new Xamarin.Forms.ProgressBar();
        }

        /// <summary>
        /// Value at which the bar is empty.
        /// </summary>
        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// Value at which the bar is full.
        /// </summary>
        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// The current value.
        /// </summary>
        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        /// <summary>
        /// Colour of the filled part.
        /// </summary>
        public Color ProgressColor
        {
            get => (Color)GetValue(ProgressColorProperty);
            set => SetValue(ProgressColorProperty, value);
        }

        /// <summary>
        /// Milliseconds a change of progress takes to draw.
        /// </summary>
        public double AnimationDuration
        {
            get => (double)GetValue(AnimationDurationProperty);
            set => SetValue(AnimationDurationProperty, value);
        }

        /// <summary>
        /// The bar showing the filled fraction.
        /// </summary>
        protected Xamarin.Forms.ProgressBar Bar { get; }

        private void UpdateBar()
        {
            var range = Maximum - Minimum;
            Bar.Progress = range > 0 ? (Progress - Minimum) / range : 0;
        }
    }

    /// <summary>
    /// A straight progress bar.
    /// </summary>
    public class SfLinearProgressBar : ProgressBarBase
    {
        /// <summary>
        /// Creates an empty bar.
        /// </summary>
        public SfLinearProgressBar()
        {
            Content = Bar;
        }
    }

    /// <summary>
    /// A ring-shaped progress bar with a view in its centre.
    /// </summary>
    public class SfCircularProgressBar : ProgressBarBase
    {
        /// <summary>
        /// Backs <see cref="CenterView"/>.
        /// </summary>
        public static readonly BindableProperty CenterViewProperty =
            BindableProperty.Create(nameof(CenterView), typeof(View), typeof(SfCircularProgressBar), null,
                propertyChanged: (b, o, n) => ((SfCircularProgressBar)b)._centerHost.Content = (View)n);

        private readonly ContentView _centerHost = new ContentView();

        /// <summary>
        /// Creates an empty ring.
        /// </summary>
        public SfCircularProgressBar()
        {
            Content = new StackLayout
            {
                Spacing = 0,
                Children = { Bar, _centerHost }
            };
        }

        /// <summary>
        /// The view shown inside the ring.
        /// </summary>
        public View CenterView
        {
            get => (View)GetValue(CenterViewProperty);
            set => SetValue(CenterViewProperty, value);
        }
    }
}
