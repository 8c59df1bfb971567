// Stand-in for Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh (Syncfusion.SfPullToRefresh.XForms,
// licensed): content that can be pulled down to refresh; a pull shows the busy indicator and raises Refreshing,
// and the app clears IsRefreshing when done.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    /// <summary>
    /// How the refresh indicator moves in while pulling.
    /// </summary>
    public enum TransitionMode
    {
        /// <summary>
        /// The indicator pushes the content down.
        /// </summary>
        Push
    }

    /// <summary>
    /// A busy indicator above <see cref="PullableContent"/>. A phone pulls with <see cref="Pull"/>.
    /// </summary>
    [ContentProperty(nameof(PullableContent))]
    public class SfPullToRefresh : StackLayout
    {
        /// <summary>
        /// Backs <see cref="PullableContent"/>.
        /// </summary>
        public static readonly BindableProperty PullableContentProperty =
            BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b)._contentHost.Content = (View)n);

        /// <summary>
        /// Backs <see cref="IsRefreshing"/>.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).UpdateIndicator());

        /// <summary>
        /// Backs <see cref="PullingThreshold"/>.
        /// </summary>
        public static readonly BindableProperty PullingThresholdProperty =
            BindableProperty.Create(nameof(PullingThreshold), typeof(double), typeof(SfPullToRefresh), 100d);

        /// <summary>
        /// Backs <see cref="RefreshContentHeight"/>.
        /// </summary>
        public static readonly BindableProperty RefreshContentHeightProperty =
            BindableProperty.Create(nameof(RefreshContentHeight), typeof(double), typeof(SfPullToRefresh), 30d,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b)._indicator.HeightRequest = (double)n);

        /// <summary>
        /// Backs <see cref="RefreshContentWidth"/>.
        /// </summary>
        public static readonly BindableProperty RefreshContentWidthProperty =
            BindableProperty.Create(nameof(RefreshContentWidth), typeof(double), typeof(SfPullToRefresh), 30d,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b)._indicator.WidthRequest = (double)n);

        /// <summary>
        /// Backs <see cref="RefreshContentThreshold"/>.
        /// </summary>
        public static readonly BindableProperty RefreshContentThresholdProperty =
            BindableProperty.Create(nameof(RefreshContentThreshold), typeof(double), typeof(SfPullToRefresh), 30d);

        /// <summary>
        /// Backs <see cref="TransitionMode"/>.
        /// </summary>
        public static readonly BindableProperty TransitionModeProperty =
            BindableProperty.Create(nameof(TransitionMode), typeof(TransitionMode), typeof(SfPullToRefresh), TransitionMode.Push);

        /// <summary>
        /// Backs <see cref="ProgressBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty ProgressBackgroundColorProperty =
            BindableProperty.Create(nameof(ProgressBackgroundColor), typeof(Color), typeof(SfPullToRefresh), Color.Default,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b)._indicator.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="ProgressStrokeColor"/>.
        /// </summary>
        public static readonly BindableProperty ProgressStrokeColorProperty =
            BindableProperty.Create(nameof(ProgressStrokeColor), typeof(Color), typeof(SfPullToRefresh), Color.Default,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b)._indicator.Color = (Color)n);

        private readonly ActivityIndicator _indicator = new ActivityIndicator { IsVisible = false, HorizontalOptions = LayoutOptions.Center };
        private readonly ContentView _contentHost = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Creates the indicator (hidden) above an empty content.
        /// </summary>
        public SfPullToRefresh()
        {
            Spacing = 0;
            Children.Add(_indicator);
            Children.Add(_contentHost);
        }

        /// <summary>
        /// Raised when a pull asks for a refresh; <see cref="IsRefreshing"/> is already true.
        /// </summary>
        public event EventHandler Refreshing;

        /// <summary>
        /// The view that is pulled.
        /// </summary>
        public View PullableContent
        {
            get => (View)GetValue(PullableContentProperty);
            set => SetValue(PullableContentProperty, value);
        }

        /// <summary>
        /// Whether a refresh is going on (the indicator spins).
        /// </summary>
        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        /// <summary>
        /// How far the content must be pulled to refresh.
        /// </summary>
        public double PullingThreshold
        {
            get => (double)GetValue(PullingThresholdProperty);
            set => SetValue(PullingThresholdProperty, value);
        }

        /// <summary>
        /// Height of the indicator.
        /// </summary>
        public double RefreshContentHeight
        {
            get => (double)GetValue(RefreshContentHeightProperty);
            set => SetValue(RefreshContentHeightProperty, value);
        }

        /// <summary>
        /// Width of the indicator.
        /// </summary>
        public double RefreshContentWidth
        {
            get => (double)GetValue(RefreshContentWidthProperty);
            set => SetValue(RefreshContentWidthProperty, value);
        }

        /// <summary>
        /// Distance from the top at which the indicator stops while refreshing.
        /// </summary>
        public double RefreshContentThreshold
        {
            get => (double)GetValue(RefreshContentThresholdProperty);
            set => SetValue(RefreshContentThresholdProperty, value);
        }

        /// <summary>
        /// How the indicator moves in while pulling.
        /// </summary>
        public TransitionMode TransitionMode
        {
            get => (TransitionMode)GetValue(TransitionModeProperty);
            set => SetValue(TransitionModeProperty, value);
        }

        /// <summary>
        /// Background of the indicator.
        /// </summary>
        public Color ProgressBackgroundColor
        {
            get => (Color)GetValue(ProgressBackgroundColorProperty);
            set => SetValue(ProgressBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the indicator.
        /// </summary>
        public Color ProgressStrokeColor
        {
            get => (Color)GetValue(ProgressStrokeColorProperty);
            set => SetValue(ProgressStrokeColorProperty, value);
        }

        /// <summary>
        /// Does what pulling past the threshold does: unless a refresh is already going on (or the view is
        /// disabled), sets <see cref="IsRefreshing"/> and raises <see cref="Refreshing"/>.
        /// </summary>
        public void Pull()
        {
            if (IsRefreshing || !IsEnabled)
            {
                return;
            }

            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateIndicator()
        {
            _indicator.IsVisible = IsRefreshing;
            _indicator.IsRunning = IsRefreshing;
        }
    }
}
