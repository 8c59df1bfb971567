// Stand-in for Syncfusion.XForms.TabView.SfTabItem (Syncfusion.SfTabView.XForms, licensed): one tab, with
// the title shown in the tab bar and the content shown while it is selected.
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// One tab of an <see cref="SfTabView"/>. Its content is the page area shown while the tab is selected.
    /// Setting IsVisible to false hides the tab from the tab bar.
    /// </summary>
    public class SfTabItem : ContentView
    {
        /// <summary>
        /// Backs <see cref="Title"/>.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), string.Empty);

        /// <summary>
        /// Backs <see cref="TitleFontAttributes"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontAttributesProperty =
            BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(SfTabItem), FontAttributes.None);

        /// <summary>
        /// Backs <see cref="TitleFontColor"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontColorProperty =
            BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(SfTabItem), Color.Default);

        /// <summary>
        /// Backs <see cref="TitleFontFamily"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontFamilyProperty =
            BindableProperty.Create(nameof(TitleFontFamily), typeof(string), typeof(SfTabItem), null);

        /// <summary>
        /// Backs <see cref="TitleFontSize"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontSizeProperty =
            BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(SfTabItem), 14d);

        /// <summary>
        /// Backs <see cref="SelectionColor"/>.
        /// </summary>
        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);

        private bool _isSelected;

        /// <summary>
        /// Text of the tab in the tab bar.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Bold and italic of the title.
        /// </summary>
        public FontAttributes TitleFontAttributes
        {
            get => (FontAttributes)GetValue(TitleFontAttributesProperty);
            set => SetValue(TitleFontAttributesProperty, value);
        }

        /// <summary>
        /// Colour of the title while the tab is not selected.
        /// </summary>
        public Color TitleFontColor
        {
            get => (Color)GetValue(TitleFontColorProperty);
            set => SetValue(TitleFontColorProperty, value);
        }

        /// <summary>
        /// Font of the title.
        /// </summary>
        public string TitleFontFamily
        {
            get => (string)GetValue(TitleFontFamilyProperty);
            set => SetValue(TitleFontFamilyProperty, value);
        }

        /// <summary>
        /// Size of the title.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double TitleFontSize
        {
            get => (double)GetValue(TitleFontSizeProperty);
            set => SetValue(TitleFontSizeProperty, value);
        }

        /// <summary>
        /// Colour of the title while the tab is selected.
        /// </summary>
        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        /// <summary>
        /// Whether this is the selected tab of its tab view.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
