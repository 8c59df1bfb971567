// Stand-in for Syncfusion.ListView.XForms.SfListView (Syncfusion.SfListView.XForms, licensed): a list that
// realises its item template once per item of ItemsSource, keeps up with collection changes, selects items on
// tap and raises ItemTapped, SelectionChanged and ItemAppearing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// A vertical list. Its children are the header view, one <see cref="ListViewItemHost"/> per item and the
    /// footer view. A phone taps an item with <see cref="TapItem"/> (or the row's tap gesture) and scrolls with
    /// <see cref="ScrollTo"/>; <see cref="VisibleRowCount"/> rows count as on screen, and a row coming on screen
    /// raises <see cref="ItemAppearing"/>.
    /// </summary>
    public class SfListView : StackLayout
    {
        /// <summary>
        /// Backs <see cref="ItemsSource"/>.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        /// <summary>
        /// Backs <see cref="ItemTemplate"/>.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).OnItemTemplateChanged());

        /// <summary>
        /// Backs <see cref="HeaderTemplate"/>.
        /// </summary>
        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).OnHeaderTemplateChanged());

        /// <summary>
        /// Backs <see cref="FooterTemplate"/>.
        /// </summary>
        public static readonly BindableProperty FooterTemplateProperty =
            BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).OnFooterTemplateChanged());

        /// <summary>
        /// Backs <see cref="SelectionMode"/>.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single,
                propertyChanged: (b, o, n) => ((SfListView)b).OnSelectionModeChanged());

        /// <summary>
        /// Backs <see cref="SelectedItem"/>.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(n));

        /// <summary>
        /// Backs <see cref="SelectionBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default,
                propertyChanged: (b, o, n) => ((SfListView)b).UpdateSelectionColors());

        /// <summary>
        /// Backs <see cref="AutoFitMode"/>.
        /// </summary>
        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);

        /// <summary>
        /// Backs <see cref="ItemSize"/>.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d);

        /// <summary>
        /// Backs <see cref="HeaderSize"/>.
        /// </summary>
        public static readonly BindableProperty HeaderSizeProperty =
            BindableProperty.Create(nameof(HeaderSize), typeof(double), typeof(SfListView), 40d);

        /// <summary>
        /// Backs <see cref="FooterSize"/>.
        /// </summary>
        public static readonly BindableProperty FooterSizeProperty =
            BindableProperty.Create(nameof(FooterSize), typeof(double), typeof(SfListView), 40d);

        /// <summary>
        /// Backs <see cref="IsScrollingEnabled"/>.
        /// </summary>
        public static readonly BindableProperty IsScrollingEnabledProperty =
            BindableProperty.Create(nameof(IsScrollingEnabled), typeof(bool), typeof(SfListView), true);

        /// <summary>
        /// Backs <see cref="IsScrollBarVisible"/>.
        /// </summary>
        public static readonly BindableProperty IsScrollBarVisibleProperty =
            BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfListView), true);

        /// <summary>
        /// Backs <see cref="ListViewCachingStrategy"/>.
        /// </summary>
        public static readonly BindableProperty ListViewCachingStrategyProperty =
            BindableProperty.Create(nameof(ListViewCachingStrategy), typeof(ListViewCachingStrategy), typeof(SfListView),
                ListViewCachingStrategy.RecycleTemplate);

        /// <summary>
        /// Backs <see cref="AllowSwiping"/>.
        /// </summary>
        public static readonly BindableProperty AllowSwipingProperty =
            BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(SfListView), false);

        /// <summary>
        /// Backs <see cref="DragStartMode"/>.
        /// </summary>
        public static readonly BindableProperty DragStartModeProperty =
            BindableProperty.Create(nameof(DragStartMode), typeof(DragStartMode), typeof(SfListView), DragStartMode.None);

        /// <summary>
        /// Backs <see cref="FocusBorderThickness"/>.
        /// </summary>
        public static readonly BindableProperty FocusBorderThicknessProperty =
            BindableProperty.Create(nameof(FocusBorderThickness), typeof(Thickness), typeof(SfListView), default(Thickness));

        private readonly List<ListViewItemHost> _hosts = new List<ListViewItemHost>();
        private readonly HashSet<ListViewItemHost> _rowsOnScreen = new HashSet<ListViewItemHost>();
        private View _headerView;
        private View _footerView;
        private int _firstVisibleIndex;
        private int _visibleRowCount = 10;
        private bool _viewportUpdatePending;
        private bool _settingSelectedItem;

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public SfListView()
        {
            Spacing = 0;
            SelectedItems = new ObservableCollection<object>();
        }

        /// <summary>
        /// Raised when an item is tapped, before the tap changes the selection.
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// Raised when a tap selects or deselects items.
        /// </summary>
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Raised when an item's row comes on screen (see <see cref="VisibleRowCount"/>).
        /// </summary>
        public event EventHandler<ItemAppearingEventArgs> ItemAppearing;

        /// <summary>
        /// The items listed; a collection that raises change notifications is followed as it changes.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Makes the view (or ViewCell) shown for each item.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Makes the view shown above the items.
        /// </summary>
        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        /// <summary>
        /// Makes the view shown below the items.
        /// </summary>
        public DataTemplate FooterTemplate
        {
            get => (DataTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        /// <summary>
        /// How taps select items.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>
        /// The selected item (the last one selected); setting it makes it the only selected item.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// All selected items, in the order they were selected.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; }

        /// <summary>
        /// Background of selected rows.
        /// </summary>
        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        /// <summary>
        /// How row heights are found.
        /// </summary>
        public AutoFitMode AutoFitMode
        {
            get => (AutoFitMode)GetValue(AutoFitModeProperty);
            set => SetValue(AutoFitModeProperty, value);
        }

        /// <summary>
        /// Height of a row when <see cref="AutoFitMode"/> is None.
        /// </summary>
        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// Height of the header.
        /// </summary>
        public double HeaderSize
        {
            get => (double)GetValue(HeaderSizeProperty);
            set => SetValue(HeaderSizeProperty, value);
        }

        /// <summary>
        /// Height of the footer.
        /// </summary>
        public double FooterSize
        {
            get => (double)GetValue(FooterSizeProperty);
            set => SetValue(FooterSizeProperty, value);
        }

        /// <summary>
        /// Whether the list scrolls inside its own area.
        /// </summary>
        public bool IsScrollingEnabled
        {
            get => (bool)GetValue(IsScrollingEnabledProperty);
            set => SetValue(IsScrollingEnabledProperty, value);
        }

        /// <summary>
        /// Whether a scroll bar is drawn.
        /// </summary>
        public bool IsScrollBarVisible
        {
            get => (bool)GetValue(IsScrollBarVisibleProperty);
            set => SetValue(IsScrollBarVisibleProperty, value);
        }

        /// <summary>
        /// Whether item views are reused for other items.
        /// </summary>
        public ListViewCachingStrategy ListViewCachingStrategy
        {
            get => (ListViewCachingStrategy)GetValue(ListViewCachingStrategyProperty);
            set => SetValue(ListViewCachingStrategyProperty, value);
        }

        /// <summary>
        /// Whether rows can be swiped.
        /// </summary>
        public bool AllowSwiping
        {
            get => (bool)GetValue(AllowSwipingProperty);
            set => SetValue(AllowSwipingProperty, value);
        }

        /// <summary>
        /// Which gesture starts dragging a row.
        /// </summary>
        public DragStartMode DragStartMode
        {
            get => (DragStartMode)GetValue(DragStartModeProperty);
            set => SetValue(DragStartModeProperty, value);
        }

        /// <summary>
        /// Width of the border drawn around the focused row.
        /// </summary>
        public Thickness FocusBorderThickness
        {
            get => (Thickness)GetValue(FocusBorderThicknessProperty);
            set => SetValue(FocusBorderThicknessProperty, value);
        }

        /// <summary>
        /// The realised rows, one per item, in ItemsSource order.
        /// </summary>
        public IReadOnlyList<ListViewItemHost> ItemViews => _hosts.AsReadOnly();

        /// <summary>
        /// The view made from <see cref="HeaderTemplate"/>, or null.
        /// </summary>
        public View HeaderView => _headerView;

        /// <summary>
        /// The view made from <see cref="FooterTemplate"/>, or null.
        /// </summary>
        public View FooterView => _footerView;

        /// <summary>
        /// How many rows fit on screen (a phone sets its own); rows from the first visible one up to this
        /// count raise <see cref="ItemAppearing"/> when they come on screen.
        /// </summary>
        public int VisibleRowCount
        {
            get => _visibleRowCount;
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _visibleRowCount = value;
                ScheduleViewportUpdate();
            }
        }

        /// <summary>
        /// Taps <paramref name="item"/>: raises <see cref="ItemTapped"/>, then selects or deselects it as
        /// <see cref="SelectionMode"/> says and raises <see cref="SelectionChanged"/>. Nothing happens while the
        /// list is disabled.
        /// </summary>
        public void TapItem(object item)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (FindHost(item) == null)
            {
                throw new ArgumentException("The item is not shown by this list.", nameof(item));
            }

            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            SelectByTap(item);
        }

        /// <summary>
        /// Scrolls so that the row of <paramref name="item"/> is on screen at <paramref name="position"/>;
        /// rows that come on screen raise <see cref="ItemAppearing"/>.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animated = false)
        {
            var host = FindHost(item);
            if (host == null)
            {
                return;
            }

            var index = _hosts.IndexOf(host);
            switch (position)
            {
                case ScrollToPosition.Start:
                    _firstVisibleIndex = index;
                    break;
                case ScrollToPosition.Center:
                    _firstVisibleIndex = index - (_visibleRowCount / 2);
                    break;
                case ScrollToPosition.End:
                    _firstVisibleIndex = index - _visibleRowCount + 1;
                    break;
                default:
                    if (index < _firstVisibleIndex)
                    {
                        _firstVisibleIndex = index;
                    }
                    else if (index >= _firstVisibleIndex + _visibleRowCount)
                    {
                        _firstVisibleIndex = index - _visibleRowCount + 1;
                    }

                    break;
            }

            ScheduleViewportUpdate();
        }

        /// <summary>
        /// Looks again for rows on screen once the list is shown.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsVisibleProperty.PropertyName && IsVisible)
            {
                ScheduleViewportUpdate();
            }
        }

        private ListViewItemHost FindHost(object item)
        {
            return _hosts.FirstOrDefault(h => ReferenceEquals(h.ItemData, item))
                ?? _hosts.FirstOrDefault(h => Equals(h.ItemData, item));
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

            _firstVisibleIndex = 0;
            SyncRowsOnUiThread();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncRowsOnUiThread();
        }

        private void SyncRowsOnUiThread()
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(SyncRows);
            }
            else
            {
                SyncRows();
            }
        }

        private void OnItemTemplateChanged()
        {
            _hosts.Clear();
            SyncRows();
        }

        private void OnHeaderTemplateChanged()
        {
            _headerView = CreateTemplateView(HeaderTemplate);
            ArrangeChildren();
        }

        private void OnFooterTemplateChanged()
        {
            _footerView = CreateTemplateView(FooterTemplate);
            ArrangeChildren();
        }

        private static View CreateTemplateView(DataTemplate template)
        {
            var content = template?.CreateContent();
            return content is ViewCell cell ? cell.View : content as View;
        }

        /// <summary>
        /// Makes the rows match ItemsSource: keeps the row of each item still listed, makes rows for new
        /// items, drops rows (and selection) of items gone.
        /// </summary>
        private void SyncRows()
        {
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var oldRows = new List<ListViewItemHost>(_hosts);
            _hosts.Clear();
            foreach (var item in items)
            {
                var row = oldRows.FirstOrDefault(h => ReferenceEquals(h.ItemData, item));
                if (row != null)
                {
                    oldRows.Remove(row);
                }
                else
                {
                    row = CreateRow(item);
                }

                _hosts.Add(row);
            }

            foreach (var gone in oldRows)
            {
                _rowsOnScreen.Remove(gone);
                if (SelectedItems.Remove(gone.ItemData) && ReferenceEquals(SelectedItem, gone.ItemData))
                {
                    SetSelectedItemQuietly(SelectedItems.LastOrDefault());
                }
            }

            ArrangeChildren();
            ScheduleViewportUpdate();
        }

        private ListViewItemHost CreateRow(object item)
        {
            var template = ItemTemplate;
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, this);
            }

            var content = template?.CreateContent();
            View view;
            Cell cell = null;
            if (content is ViewCell viewCell)
            {
                cell = viewCell;
                cell.BindingContext = item;
                cell.Parent = this;
                view = viewCell.View;
            }
            else
            {
                view = content as View ?? new Label { Text = item?.ToString() };
            }

            var row = new ListViewItemHost(this, item, cell);
            row.Content = view;
            row.IsSelected = SelectedItems.Contains(item);
            row.BackgroundColor = row.IsSelected ? SelectionBackgroundColor : Color.Default;
            return row;
        }

        private void ArrangeChildren()
        {
            var wanted = new List<View>();
            if (_headerView != null)
            {
                wanted.Add(_headerView);
            }

            wanted.AddRange(_hosts);
            if (_footerView != null)
            {
                wanted.Add(_footerView);
            }

            for (var i = 0; i < wanted.Count; i++)
            {
                if (i < Children.Count && Children[i] == wanted[i])
                {
                    continue;
                }

                Children.Remove(wanted[i]);
                Children.Insert(i, wanted[i]);
            }

            while (Children.Count > wanted.Count)
            {
                Children.RemoveAt(Children.Count - 1);
            }
        }

        private void ScheduleViewportUpdate()
        {
            if (_viewportUpdatePending || (_hosts.Count == 0 && _rowsOnScreen.Count == 0))
            {
                return;
            }

            _viewportUpdatePending = true;
            Device.BeginInvokeOnMainThread(UpdateViewport);
        }

        /// <summary>
        /// Raises <see cref="ItemAppearing"/> for each row now on screen that was not on screen before.
        /// </summary>
        private void UpdateViewport()
        {
            _viewportUpdatePending = false;
            if (!IsVisible)
            {
                return;
            }

            _firstVisibleIndex = Math.Max(0, Math.Min(_firstVisibleIndex, _hosts.Count - _visibleRowCount));
            var onScreen = _hosts.Skip(_firstVisibleIndex).Take(_visibleRowCount).ToList();
            var appeared = onScreen.Where(h => !_rowsOnScreen.Contains(h)).ToList();
            _rowsOnScreen.Clear();
            _rowsOnScreen.UnionWith(onScreen);
            foreach (var row in appeared)
            {
                ItemAppearing?.Invoke(this, new ItemAppearingEventArgs(row.ItemData));
            }
        }

        private void SelectByTap(object item)
        {
            var added = new List<object>();
            var removed = new List<object>();
            var isSelected = SelectedItems.Contains(item);
            switch (SelectionMode)
            {
                case SelectionMode.None:
                    return;
                case SelectionMode.Single:
                    if (isSelected)
                    {
                        return;
                    }

                    removed.AddRange(SelectedItems);
                    added.Add(item);
                    break;
                case SelectionMode.SingleDeselect:
                    if (isSelected)
                    {
                        removed.Add(item);
                    }
                    else
                    {
                        removed.AddRange(SelectedItems);
                        added.Add(item);
                    }

                    break;
                default:
                    if (isSelected)
                    {
                        removed.Add(item);
                    }
                    else
                    {
                        added.Add(item);
                    }

                    break;
            }

            foreach (var gone in removed)
            {
                SelectedItems.Remove(gone);
            }

            foreach (var now in added)
            {
                SelectedItems.Add(now);
            }

            SetSelectedItemQuietly(SelectedItems.LastOrDefault());
            UpdateSelectionColors();
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added, removed));
        }

        private void OnSelectionModeChanged()
        {
            if (SelectionMode == SelectionMode.None)
            {
                SelectedItems.Clear();
                SetSelectedItemQuietly(null);
                UpdateSelectionColors();
            }
        }

        private void OnSelectedItemChanged(object item)
        {
            if (_settingSelectedItem)
            {
                return;
            }

            SelectedItems.Clear();
            if (item != null && SelectionMode != SelectionMode.None)
            {
                SelectedItems.Add(item);
            }

            UpdateSelectionColors();
        }

        private void SetSelectedItemQuietly(object item)
        {
            _settingSelectedItem = true;
            try
            {
                SelectedItem = item;
            }
            finally
            {
                _settingSelectedItem = false;
            }
        }

        private void UpdateSelectionColors()
        {
            foreach (var row in _hosts)
            {
                row.IsSelected = SelectedItems.Contains(row.ItemData);
                row.BackgroundColor = row.IsSelected ? SelectionBackgroundColor : Color.Default;
            }
        }
    }
}
