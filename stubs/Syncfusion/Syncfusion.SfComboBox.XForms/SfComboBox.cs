// Stand-in for Syncfusion.XForms.ComboBox.SfComboBox and its SelectionChangedEventArgs
// (Syncfusion.SfComboBox.XForms, licensed): a text box with a drop-down list of DataSource items; picking an
// item selects it, shows its display text and raises SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// Tells which item is now selected.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the selected item <paramref name="value"/>.
        /// </summary>
        public SelectionChangedEventArgs(object value)
        {
            Value = value;
        }

        /// <summary>
        /// The selected item (an element of DataSource), or null when the selection was cleared.
        /// </summary>
        public object Value { get; }
    }

    /// <summary>
    /// A combo box. It shows a label with <see cref="Text"/> (or <see cref="Watermark"/>); tapping it opens the
    /// drop-down, whose items are Xamarin.Forms buttons. A phone can also call <see cref="SelectItem"/>.
    /// </summary>
    public class SfComboBox : ContentView
    {
        /// <summary>
        /// Backs <see cref="DataSource"/>.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null,
                propertyChanged: (b, o, n) => ((SfComboBox)b).OnDataSourceChanged());

        /// <summary>
        /// Backs <see cref="DisplayMemberPath"/>.
        /// </summary>
        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox), null,
                propertyChanged: (b, o, n) => ((SfComboBox)b).OnDisplayMemberPathChanged());

        /// <summary>
        /// Backs <see cref="SelectedItem"/>.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).OnSelectedItemChanged());

        /// <summary>
        /// Backs <see cref="SelectedIndex"/>.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfComboBox), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).OnSelectedIndexChanged());

        /// <summary>
        /// Backs <see cref="Text"/>.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfComboBox), string.Empty, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateShownText());

        /// <summary>
        /// Backs <see cref="Watermark"/>.
        /// </summary>
        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfComboBox), string.Empty,
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateShownText());

        /// <summary>
        /// Backs <see cref="IsDropDownOpen"/>.
        /// </summary>
        public static readonly BindableProperty IsDropDownOpenProperty =
            BindableProperty.Create(nameof(IsDropDownOpen), typeof(bool), typeof(SfComboBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).OnIsDropDownOpenChanged());

        /// <summary>
        /// Backs <see cref="TextColor"/>.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default,
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateShownText());

        /// <summary>
        /// Backs <see cref="WatermarkColor"/>.
        /// </summary>
        public static readonly BindableProperty WatermarkColorProperty =
            BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfComboBox), Color.Default,
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateShownText());

        /// <summary>
        /// Backs <see cref="TextSize"/>.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfComboBox), 14d);

        /// <summary>
        /// Backs <see cref="FontFamily"/>.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfComboBox), null);

        /// <summary>
        /// Backs <see cref="FontAttributes"/>.
        /// </summary>
        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfComboBox), FontAttributes.None);

        /// <summary>
        /// Backs <see cref="BorderColor"/>.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfComboBox), Color.Default);

        /// <summary>
        /// Backs <see cref="ShowBorder"/>.
        /// </summary>
        public static readonly BindableProperty ShowBorderProperty =
            BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);

        /// <summary>
        /// Backs <see cref="ShowClearButton"/>.
        /// </summary>
        public static readonly BindableProperty ShowClearButtonProperty =
            BindableProperty.Create(nameof(ShowClearButton), typeof(bool), typeof(SfComboBox), true);

        /// <summary>
        /// Backs <see cref="IsEditableMode"/>.
        /// </summary>
        public static readonly BindableProperty IsEditableModeProperty =
            BindableProperty.Create(nameof(IsEditableMode), typeof(bool), typeof(SfComboBox), false);

        /// <summary>
        /// Backs <see cref="MaximumDropDownHeight"/>.
        /// </summary>
        public static readonly BindableProperty MaximumDropDownHeightProperty =
            BindableProperty.Create(nameof(MaximumDropDownHeight), typeof(double), typeof(SfComboBox), 400d);

        /// <summary>
        /// Backs <see cref="DropDownBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty DropDownBackgroundColorProperty =
            BindableProperty.Create(nameof(DropDownBackgroundColor), typeof(Color), typeof(SfComboBox), Color.Default);

        /// <summary>
        /// Backs <see cref="DropDownBorderColor"/>.
        /// </summary>
        public static readonly BindableProperty DropDownBorderColorProperty =
            BindableProperty.Create(nameof(DropDownBorderColor), typeof(Color), typeof(SfComboBox), Color.Default);

        /// <summary>
        /// Backs <see cref="DropDownTextColor"/>.
        /// </summary>
        public static readonly BindableProperty DropDownTextColorProperty =
            BindableProperty.Create(nameof(DropDownTextColor), typeof(Color), typeof(SfComboBox), Color.Default);

        /// <summary>
        /// Backs <see cref="DropDownTextSize"/>.
        /// </summary>
        public static readonly BindableProperty DropDownTextSizeProperty =
            BindableProperty.Create(nameof(DropDownTextSize), typeof(double), typeof(SfComboBox), 14d);

        /// <summary>
        /// Backs <see cref="DropDownItemFontFamily"/>.
        /// </summary>
        public static readonly BindableProperty DropDownItemFontFamilyProperty =
            BindableProperty.Create(nameof(DropDownItemFontFamily), typeof(string), typeof(SfComboBox), null);

        /// <summary>
        /// Backs <see cref="SelectedDropDownItemColor"/>.
        /// </summary>
        public static readonly BindableProperty SelectedDropDownItemColorProperty =
            BindableProperty.Create(nameof(SelectedDropDownItemColor), typeof(Color), typeof(SfComboBox), Color.Default);

        /// <summary>
        /// Backs <see cref="IndicatorTextColor"/>.
        /// </summary>
        public static readonly BindableProperty IndicatorTextColorProperty =
            BindableProperty.Create(nameof(IndicatorTextColor), typeof(Color), typeof(SfComboBox), Color.Default);

        private readonly Label _textLabel = new Label();
        private readonly StackLayout _dropDown = new StackLayout { IsVisible = false };
        private bool _syncingSelection;

        /// <summary>
        /// Creates an empty, closed combo box.
        /// </summary>
        public SfComboBox()
        {
            _textLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(TextSize), source: this));
            _textLabel.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            _textLabel.SetBinding(Label.FontAttributesProperty, new Binding(nameof(FontAttributes), source: this));
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (IsEnabled)
                    {
                        IsDropDownOpen = !IsDropDownOpen;
                    }
                })
            });
            Content = new StackLayout
            {
                Spacing = 0,
                Children = { _textLabel, _dropDown }
            };
            UpdateShownText();
        }

        /// <summary>
        /// Raised when the selected item changes, by a pick or by code.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Raised when the drop-down opens.
        /// </summary>
        public event EventHandler DropDownOpen;

        /// <summary>
        /// The items offered.
        /// </summary>
        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        /// <summary>
        /// Name of the item property shown as its text; without it an item shows its ToString().
        /// </summary>
        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        /// <summary>
        /// The selected item, or null.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Position of the selected item in <see cref="DataSource"/>, or -1.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// The display text of the selected item, or null when nothing is selected.
        /// </summary>
        public object SelectedValue => SelectedItem == null ? null : DisplayTextOf(SelectedItem);

        /// <summary>
        /// The text in the box: the selected item's display text, or what code set.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Shown while <see cref="Text"/> is empty.
        /// </summary>
        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        /// <summary>
        /// Whether the list of items is shown.
        /// </summary>
        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        /// <summary>
        /// Colour of the text.
        /// </summary>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Colour of the watermark.
        /// </summary>
        public Color WatermarkColor
        {
            get => (Color)GetValue(WatermarkColorProperty);
            set => SetValue(WatermarkColorProperty, value);
        }

        /// <summary>
        /// Size of the text.
        /// </summary>
        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        /// <summary>
        /// Font of the text.
        /// </summary>
        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// Bold and italic of the text.
        /// </summary>
        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        /// <summary>
        /// Colour of the box's border.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Whether the box has a border.
        /// </summary>
        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }

        /// <summary>
        /// Whether a button to clear the text is shown.
        /// </summary>
        public bool ShowClearButton
        {
            get => (bool)GetValue(ShowClearButtonProperty);
            set => SetValue(ShowClearButtonProperty, value);
        }

        /// <summary>
        /// Whether the text can be typed.
        /// </summary>
        public bool IsEditableMode
        {
            get => (bool)GetValue(IsEditableModeProperty);
            set => SetValue(IsEditableModeProperty, value);
        }

        /// <summary>
        /// Greatest height of the drop-down.
        /// </summary>
        public double MaximumDropDownHeight
        {
            get => (double)GetValue(MaximumDropDownHeightProperty);
            set => SetValue(MaximumDropDownHeightProperty, value);
        }

        /// <summary>
        /// Background of the drop-down.
        /// </summary>
        public Color DropDownBackgroundColor
        {
            get => (Color)GetValue(DropDownBackgroundColorProperty);
            set => SetValue(DropDownBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the drop-down's border.
        /// </summary>
        public Color DropDownBorderColor
        {
            get => (Color)GetValue(DropDownBorderColorProperty);
            set => SetValue(DropDownBorderColorProperty, value);
        }

        /// <summary>
        /// Colour of the drop-down items' text.
        /// </summary>
        public Color DropDownTextColor
        {
            get => (Color)GetValue(DropDownTextColorProperty);
            set => SetValue(DropDownTextColorProperty, value);
        }

        /// <summary>
        /// Size of the drop-down items' text.
        /// </summary>
        public double DropDownTextSize
        {
            get => (double)GetValue(DropDownTextSizeProperty);
            set => SetValue(DropDownTextSizeProperty, value);
        }

        /// <summary>
        /// Font of the drop-down items.
        /// </summary>
        public string DropDownItemFontFamily
        {
            get => (string)GetValue(DropDownItemFontFamilyProperty);
            set => SetValue(DropDownItemFontFamilyProperty, value);
        }

        /// <summary>
        /// Background of the selected drop-down item.
        /// </summary>
        public Color SelectedDropDownItemColor
        {
            get => (Color)GetValue(SelectedDropDownItemColorProperty);
            set => SetValue(SelectedDropDownItemColorProperty, value);
        }

        /// <summary>
        /// Colour of the drop-down arrow.
        /// </summary>
        public Color IndicatorTextColor
        {
            get => (Color)GetValue(IndicatorTextColorProperty);
            set => SetValue(IndicatorTextColorProperty, value);
        }

        /// <summary>
        /// Picks <paramref name="item"/> as a tap on its drop-down entry does: selects it and closes the
        /// drop-down (nothing while disabled).
        /// </summary>
        public void SelectItem(object item)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!Items().Contains(item))
            {
                throw new ArgumentException("The item is not in the data source.", nameof(item));
            }

            SelectedItem = item;
            IsDropDownOpen = false;
        }

        private List<object> Items()
        {
            return DataSource?.Cast<object>().ToList() ?? new List<object>();
        }

        /// <summary>
        /// The text shown for <paramref name="item"/>: its DisplayMemberPath property when it has one,
        /// otherwise its ToString().
        /// </summary>
        private string DisplayTextOf(object item)
        {
            if (item == null)
            {
                return null;
            }

            var path = DisplayMemberPath;
            if (!string.IsNullOrEmpty(path))
            {
                var property = item.GetType().GetProperty(path, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    return property.GetValue(item)?.ToString();
                }
            }

            return item.ToString();
        }

        private void OnDataSourceChanged()
        {
            var items = Items();
            SyncSelection(() =>
            {
                SelectedIndex = SelectedItem == null ? -1 : items.IndexOf(SelectedItem);
            });
            BuildDropDown();
        }

        private void OnDisplayMemberPathChanged()
        {
            if (SelectedItem != null)
            {
                Text = DisplayTextOf(SelectedItem);
            }

            BuildDropDown();
        }

        private void OnSelectedItemChanged()
        {
            if (_syncingSelection)
            {
                return;
            }

            var item = SelectedItem;
            SyncSelection(() => SelectedIndex = item == null ? -1 : Items().IndexOf(item));
            Text = item == null ? string.Empty : DisplayTextOf(item);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item));
        }

        private void OnSelectedIndexChanged()
        {
            if (_syncingSelection)
            {
                return;
            }

            var items = Items();
            var index = SelectedIndex;
            SelectedItem = index >= 0 && index < items.Count ? items[index] : null;
        }

        private void SyncSelection(Action action)
        {
            _syncingSelection = true;
            try
            {
                action();
            }
            finally
            {
                _syncingSelection = false;
            }
        }

        private void OnIsDropDownOpenChanged()
        {
            _dropDown.IsVisible = IsDropDownOpen;
            if (IsDropDownOpen)
            {
                BuildDropDown();
                DropDownOpen?.Invoke(this, EventArgs.Empty);
            }
        }

        private void BuildDropDown()
        {
            _dropDown.Children.Clear();
            if (!IsDropDownOpen)
            {
                return;
            }

            foreach (var item in Items())
            {
                var entry = new Button
                {
                    Text = DisplayTextOf(item),
                    TextColor = DropDownTextColor,
                    FontSize = DropDownTextSize,
                    BackgroundColor = Equals(item, SelectedItem) ? SelectedDropDownItemColor : DropDownBackgroundColor
                };
                entry.Clicked += (sender, e) => SelectItem(item);
                _dropDown.Children.Add(entry);
            }
        }

        private void UpdateShownText()
        {
            var showWatermark = string.IsNullOrEmpty(Text);
            _textLabel.Text = showWatermark ? Watermark : Text;
            _textLabel.TextColor = showWatermark ? WatermarkColor : TextColor;
        }
    }
}
