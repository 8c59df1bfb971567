using Xamarin.Forms;

namespace NorveLix.Controls
{
    /// <summary>
    /// A label whose text shrinks to fit, between AutoSizeMinTextSize and AutoSizeMaxTextSize in steps
    /// of AutoSizeStepGranularity (applied by the platform renderer).
    /// </summary>
    public class MyLabel : Label
    {
        public static readonly BindableProperty AutoSizeMaxTextSizeProperty = BindableProperty.Create(nameof(AutoSizeMaxTextSize), typeof(int), typeof(MyLabel), 0);

        public static readonly BindableProperty AutoSizeMinTextSizeProperty = BindableProperty.Create(nameof(AutoSizeMinTextSize), typeof(int), typeof(MyLabel), 0);

        public static readonly BindableProperty AutoSizeStepGranularityProperty = BindableProperty.Create(nameof(AutoSizeStepGranularity), typeof(int), typeof(MyLabel), 1);

        public int AutoSizeMaxTextSize
        {
            get => (int)GetValue(AutoSizeMaxTextSizeProperty);
            set => SetValue(AutoSizeMaxTextSizeProperty, value);
        }

        public int AutoSizeMinTextSize
        {
            get => (int)GetValue(AutoSizeMinTextSizeProperty);
            set => SetValue(AutoSizeMinTextSizeProperty, value);
        }

        public int AutoSizeStepGranularity
        {
            get => (int)GetValue(AutoSizeStepGranularityProperty);
            set => SetValue(AutoSizeStepGranularityProperty, value);
        }
    }

    /// <summary>
    /// An entry with a coloured bottom line.
    /// </summary>
    public class MyEntry : Entry
    {
        public static readonly BindableProperty BottomColorProperty = BindableProperty.Create(nameof(BottomColor), typeof(Color), typeof(MyEntry), Color.Default);

        public Color BottomColor
        {
            get => (Color)GetValue(BottomColorProperty);
            set => SetValue(BottomColorProperty, value);
        }
    }

    /// <summary>
    /// An entry drawn without its platform border.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }

    /// <summary>
    /// An editor drawn without its platform border.
    /// </summary>
    public class BorderlessEditor : Editor
    {
    }

    /// <summary>
    /// A list view without the platform scroll bar.
    /// </summary>
    public class MyListView : ListView
    {
        public MyListView()
        {
        }

        public MyListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }
    }

    /// <summary>
    /// The list of a sort sheet.
    /// </summary>
    public class SortByListView : ListView
    {
    }

    /// <summary>
    /// A search bar styled by its platform renderer.
    /// </summary>
    public class MySearchBar : SearchBar
    {
    }

    /// <summary>
    /// A view cell with the background colour of its selected row.
    /// </summary>
    public class MyViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(MyViewCell), Color.Default);

        public Color SelectedItemBackgroundColor
        {
            get => (Color)GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }
    }

    /// <summary>
    /// An image button carrying a number that tells buttons of one handler apart.
    /// </summary>
    public class TagImageButton : ImageButton
    {
        public int Tag { get; set; }
    }

    /// <summary>
    /// Measures text for the platform.
    /// </summary>
    public interface ITextMeter
    {
        float GetDensity();

        double MeasureTextSize(string text, double width, double fontSize, string fontName = null);
    }
}
