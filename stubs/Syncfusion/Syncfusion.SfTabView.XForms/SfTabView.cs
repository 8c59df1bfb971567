// Stand-in for Syncfusion.XForms.TabView.SfTabView, its settings, enums and event arguments
// (Syncfusion.SfTabView.XForms, licensed): a tab bar of buttons above the selected tab's content. A tap on a
// tab raises the cancellable TabItemTapped, then selects the tab and raises SelectionChanged; the tab shown
// first is reported by SelectionChanged when its page first appears.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// Where the selection indicator is drawn on the selected tab.
    /// </summary>
    public enum SelectionIndicatorPosition
    {
        /// <summary>
        /// Under the title.
        /// </summary>
        Bottom
    }

    /// <summary>
    /// What the tab bar shows.
    /// </summary>
    public enum TabDisplayMode
    {
        /// <summary>
        /// The titles.
        /// </summary>
        Text,

        /// <summary>
        /// No tab bar: only the selected content.
        /// </summary>
        NoHeader
    }

    /// <summary>
    /// Where the tab bar sits.
    /// </summary>
    public enum TabHeaderPosition
    {
        /// <summary>
        /// Above the content.
        /// </summary>
        Top
    }

    /// <summary>
    /// Look of the line marking the selected tab.
    /// </summary>
    public class SelectionIndicatorSettings : BindableObject
    {
        /// <summary>
        /// Backs <see cref="Color"/>.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="Position"/>.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(SelectionIndicatorPosition), typeof(SelectionIndicatorSettings),
                SelectionIndicatorPosition.Bottom);

        /// <summary>
        /// Backs <see cref="StrokeThickness"/>.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SelectionIndicatorSettings), 2d);

        /// <summary>
        /// Colour of the line.
        /// </summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Where the line is drawn.
        /// </summary>
        public SelectionIndicatorPosition Position
        {
            get => (SelectionIndicatorPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Thickness of the line.
        /// </summary>
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    /// <summary>
    /// Tells which tab is now selected.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the tab at <paramref name="index"/> titled <paramref name="name"/>.
        /// </summary>
        public SelectionChangedEventArgs(int index, string name)
        {
            Index = index;
            Name = name;
        }

        /// <summary>
        /// Position of the selected tab in <see cref="SfTabView.Items"/>.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Title of the selected tab.
        /// </summary>
        public string Name { get; }
    }

    /// <summary>
    /// Tells which tab was tapped; setting Cancel keeps the current tab selected.
    /// </summary>
    public class TabItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a tap on <paramref name="tabItem"/>.
        /// </summary>
        public TabItemTappedEventArgs(SfTabItem tabItem)
        {
            TabItem = tabItem;
        }

        /// <summary>
        /// The tapped tab.
        /// </summary>
        public SfTabItem TabItem { get; }

        /// <summary>
        /// Set to keep the tapped tab from being selected.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Tabs. The tab bar is a row of Xamarin.Forms buttons, one per visible tab; below it only the selected
    /// tab's content is visible. A phone switches tabs by pressing a tab button or with <see cref="TapTab"/>.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class SfTabView : StackLayout
    {
        /// <summary>
        /// Backs <see cref="SelectedIndex"/>.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfTabView)b).OnSelectedIndexChanged());

        /// <summary>
        /// Backs <see cref="VisibleHeaderCount"/>.
        /// </summary>
        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(int), typeof(SfTabView), -1);

        /// <summary>
        /// Backs <see cref="SelectionIndicatorSettings"/>.
        /// </summary>
        public static readonly BindableProperty SelectionIndicatorSettingsProperty =
            BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView), null);

        /// <summary>
        /// Backs <see cref="DisplayMode"/>.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create(nameof(DisplayMode), typeof(TabDisplayMode), typeof(SfTabView), TabDisplayMode.Text,
                propertyChanged: (b, o, n) => ((SfTabView)b).UpdateHeaders());

        /// <summary>
        /// Backs <see cref="HeaderBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfTabView), Color.Default,
                propertyChanged: (b, o, n) => ((SfTabView)b)._headerBar.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="HeaderPosition"/>.
        /// </summary>
        public static readonly BindableProperty HeaderPositionProperty =
            BindableProperty.Create(nameof(HeaderPosition), typeof(TabHeaderPosition), typeof(SfTabView), TabHeaderPosition.Top);

        /// <summary>
        /// Backs <see cref="TabHeaderHeight"/>.
        /// </summary>
        public static readonly BindableProperty TabHeaderHeightProperty =
            BindableProperty.Create(nameof(TabHeaderHeight), typeof(double), typeof(SfTabView), -1d,
                propertyChanged: (b, o, n) => ((SfTabView)b)._headerBar.HeightRequest = (double)n);

        private readonly StackLayout _headerBar = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private readonly Grid _contentArea = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
        private bool _shown;
        private bool _waitingForPage;

        /// <summary>
        /// Creates an empty tab view.
        /// </summary>
        public SfTabView()
        {
            Spacing = 0;
            Items = new ObservableCollection<SfTabItem>();
            Items.CollectionChanged += OnItemsChanged;
            Children.Add(_headerBar);
            Children.Add(_contentArea);
        }

        /// <summary>
        /// Raised when a tab is tapped, before it is selected.
        /// </summary>
        public event EventHandler<TabItemTappedEventArgs> TabItemTapped;

        /// <summary>
        /// Raised when the selected tab changes, and for the first tab shown when its page first appears.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// The tabs, in order.
        /// </summary>
        public ObservableCollection<SfTabItem> Items { get; }

        /// <summary>
        /// Position in <see cref="Items"/> of the selected tab.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// How many tab titles fit across the bar.
        /// </summary>
        public int VisibleHeaderCount
        {
            get => (int)GetValue(VisibleHeaderCountProperty);
            set => SetValue(VisibleHeaderCountProperty, value);
        }

        /// <summary>
        /// Look of the line marking the selected tab.
        /// </summary>
        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty);
            set => SetValue(SelectionIndicatorSettingsProperty, value);
        }

        /// <summary>
        /// What the tab bar shows.
        /// </summary>
        public TabDisplayMode DisplayMode
        {
            get => (TabDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
        }

        /// <summary>
        /// Background of the tab bar.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        /// <summary>
        /// Where the tab bar sits.
        /// </summary>
        public TabHeaderPosition HeaderPosition
        {
            get => (TabHeaderPosition)GetValue(HeaderPositionProperty);
            set => SetValue(HeaderPositionProperty, value);
        }

        /// <summary>
        /// Height of the tab bar.
        /// </summary>
        public double TabHeaderHeight
        {
            get => (double)GetValue(TabHeaderHeightProperty);
            set => SetValue(TabHeaderHeightProperty, value);
        }

        /// <summary>
        /// Does what a tap on the tab at <paramref name="index"/> does: raises <see cref="TabItemTapped"/>
        /// and, unless cancelled, selects the tab.
        /// </summary>
        public void TapTab(int index)
        {
            var item = Items[index];
            if (!IsEnabled || !item.IsVisible)
            {
                return;
            }

            var args = new TabItemTappedEventArgs(item);
            TabItemTapped?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }

            MarkShown(false);
            SelectedIndex = index;
        }

        /// <summary>
        /// Waits for the page holding the tab view to appear, to report the first tab shown.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (!_shown && !_waitingForPage && Parent != null && Application.Current != null)
            {
                _waitingForPage = true;
                Application.Current.PageAppearing += OnPageAppearing;
            }
        }

        private void OnPageAppearing(object sender, Page page)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element == page)
                {
                    MarkShown(true);
                    return;
                }
            }
        }

        private void MarkShown(bool reportSelection)
        {
            if (_shown)
            {
                return;
            }

            _shown = true;
            if (_waitingForPage)
            {
                _waitingForPage = false;
                Application.Current.PageAppearing -= OnPageAppearing;
            }

            if (reportSelection)
            {
                RaiseSelectionChanged();
            }
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SfTabItem item in e.OldItems)
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (SfTabItem item in e.NewItems)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }

            // One page host per tab, in tab order; a tab's host is kept while the tab stays.
            var hosts = new List<ContentView>();
            foreach (var item in Items)
            {
                var host = item.Parent as ContentView;
                if (host == null || !_contentArea.Children.Contains(host))
                {
                    host = new ContentView { Content = item };
                }

                hosts.Add(host);
            }

            _contentArea.Children.Clear();
            foreach (var host in hosts)
            {
                _contentArea.Children.Add(host);
            }

            UpdateSelection();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == SfTabItem.TitleProperty.PropertyName
                || e.PropertyName == IsVisibleProperty.PropertyName
                || e.PropertyName == SfTabItem.TitleFontColorProperty.PropertyName
                || e.PropertyName == SfTabItem.SelectionColorProperty.PropertyName
                || e.PropertyName == SfTabItem.TitleFontAttributesProperty.PropertyName
                || e.PropertyName == SfTabItem.TitleFontFamilyProperty.PropertyName
                || e.PropertyName == SfTabItem.TitleFontSizeProperty.PropertyName)
            {
                UpdateHeaders();
            }
        }

        private void OnSelectedIndexChanged()
        {
            UpdateSelection();
            if (_shown)
            {
                RaiseSelectionChanged();
            }
        }

        private void RaiseSelectionChanged()
        {
            var index = SelectedIndex;
            if (index >= 0 && index < Items.Count)
            {
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index, Items[index].Title));
            }
        }

        private void UpdateSelection()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                var selected = i == SelectedIndex;
                Items[i].IsSelected = selected;
                _contentArea.Children[i].IsVisible = selected;
            }

            UpdateHeaders();
        }

        private void UpdateHeaders()
        {
            _headerBar.Children.Clear();
            _headerBar.IsVisible = DisplayMode != TabDisplayMode.NoHeader;
            for (var i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                if (!item.IsVisible)
                {
                    continue;
                }

                var index = i;
                var header = new Button
                {
                    Text = item.Title,
                    TextColor = item.IsSelected ? item.SelectionColor : item.TitleFontColor,
                    FontAttributes = item.TitleFontAttributes,
                    FontFamily = item.TitleFontFamily,
                    FontSize = item.TitleFontSize,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                header.Clicked += (sender, e) => TapTab(index);
                _headerBar.Children.Add(header);
            }
        }
    }
}
