// Stand-in for Syncfusion.SfChart.XForms (licensed): SfChart, DoughnutSeries and ChartDataMarker. The chart
// reads each series' points from its ItemsSource through XBindingPath / YBindingPath and lists them as
// "x: y" lines.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    /// <summary>
    /// Labels drawn at a series' data points.
    /// </summary>
    public class ChartDataMarker : BindableObject
    {
        /// <summary>
        /// Backs <see cref="ShowLabel"/>.
        /// </summary>
        public static readonly BindableProperty ShowLabelProperty =
            BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(ChartDataMarker), true);

        /// <summary>
        /// Whether each point's value is written beside it.
        /// </summary>
        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }
    }

    /// <summary>
    /// A doughnut (ring) series: one slice per item of <see cref="ItemsSource"/>.
    /// </summary>
    public class DoughnutSeries : BindableObject
    {
        /// <summary>
        /// Backs <see cref="ItemsSource"/>.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DoughnutSeries), null,
                propertyChanged: (b, o, n) => ((DoughnutSeries)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        /// <summary>
        /// Backs <see cref="XBindingPath"/>.
        /// </summary>
        public static readonly BindableProperty XBindingPathProperty =
            BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(DoughnutSeries), null,
                propertyChanged: (b, o, n) => ((DoughnutSeries)b).PointsChanged?.Invoke(b, EventArgs.Empty));

        /// <summary>
        /// Backs <see cref="YBindingPath"/>.
        /// </summary>
        public static readonly BindableProperty YBindingPathProperty =
            BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(DoughnutSeries), null,
                propertyChanged: (b, o, n) => ((DoughnutSeries)b).PointsChanged?.Invoke(b, EventArgs.Empty));

        /// <summary>
        /// Backs <see cref="DataMarker"/>.
        /// </summary>
        public static readonly BindableProperty DataMarkerProperty =
            BindableProperty.Create(nameof(DataMarker), typeof(ChartDataMarker), typeof(DoughnutSeries), null);

        internal event EventHandler PointsChanged;

        /// <summary>
        /// The items plotted, one slice each.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Name of the item property giving a slice's label.
        /// </summary>
        public string XBindingPath
        {
            get => (string)GetValue(XBindingPathProperty);
            set => SetValue(XBindingPathProperty, value);
        }

        /// <summary>
        /// Name of the item property giving a slice's value.
        /// </summary>
        public string YBindingPath
        {
            get => (string)GetValue(YBindingPathProperty);
            set => SetValue(YBindingPathProperty, value);
        }

        /// <summary>
        /// Labels drawn at the slices.
        /// </summary>
        public ChartDataMarker DataMarker
        {
            get => (ChartDataMarker)GetValue(DataMarkerProperty);
            set => SetValue(DataMarkerProperty, value);
        }

        internal string DescribePoint(object item)
        {
            return $"{ReadPath(item, XBindingPath)}: {ReadPath(item, YBindingPath)}";
        }

        private static string ReadPath(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var value = item.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.Instance)?.GetValue(item);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldNotifier)
            {
                oldNotifier.CollectionChanged -= OnCollectionChanged;
            }

            if (newSource is INotifyCollectionChanged newNotifier)
            {
                newNotifier.CollectionChanged += OnCollectionChanged;
            }

            PointsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PointsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A chart of <see cref="Series"/>. Here it shows one "x: y" label per data point of each series.
    /// </summary>
    [ContentProperty(nameof(Series))]
    public class SfChart : ContentView
    {
        private readonly StackLayout _points = new StackLayout { Spacing = 0 };

        /// <summary>
        /// Creates an empty chart.
        /// </summary>
        public SfChart()
        {
            Series = new ObservableCollection<DoughnutSeries>();
            Series.CollectionChanged += OnSeriesChanged;
            Content = _points;
        }

        /// <summary>
        /// The series drawn.
        /// </summary>
        public ObservableCollection<DoughnutSeries> Series { get; }

        /// <summary>
        /// Passes the chart's binding context on to its series.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
            {
                SetInheritedBindingContext(series, BindingContext);
            }
        }

        private void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (DoughnutSeries series in e.OldItems)
                {
                    series.PointsChanged -= OnPointsChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (DoughnutSeries series in e.NewItems)
                {
                    series.PointsChanged += OnPointsChanged;
                    SetInheritedBindingContext(series, BindingContext);
                }
            }

            ShowPoints();
        }

        private void OnPointsChanged(object sender, EventArgs e)
        {
            ShowPoints();
        }

        private void ShowPoints()
        {
            _points.Children.Clear();
            foreach (var series in Series)
            {
                if (series.ItemsSource == null)
                {
                    continue;
                }

                foreach (var item in series.ItemsSource)
                {
                    _points.Children.Add(new Label { Text = series.DescribePoint(item) });
                }
            }
        }
    }
}
