// Stand-in for Syncfusion.XForms.Expander.SfExpander (Syncfusion.Expander.XForms, licensed): a header that,
// when tapped, shows or hides the content below it.
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    /// <summary>
    /// Which parts of an expander follow their views' size changes.
    /// </summary>
    public enum DynamicSizeMode
    {
        /// <summary>
        /// The content.
        /// </summary>
        Content,

        /// <summary>
        /// The header.
        /// </summary>
        Header,

        /// <summary>
        /// Both header and content.
        /// </summary>
        Both
    }

    /// <summary>
    /// Where the expand/collapse icon sits in a header.
    /// </summary>
    public enum IconPosition
    {
        /// <summary>
        /// At the end of the header.
        /// </summary>
        End,

        /// <summary>
        /// No icon.
        /// </summary>
        None
    }

    /// <summary>
    /// A header view and a content view shown only while <see cref="IsExpanded"/>. Tapping the header (or
    /// calling <see cref="Toggle"/>) expands or collapses it.
    /// </summary>
    public class SfExpander : StackLayout
    {
        /// <summary>
        /// Backs <see cref="Header"/>.
        /// </summary>
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(SfExpander), null,
                propertyChanged: (b, o, n) => ((SfExpander)b)._headerHost.Content = (View)n);

        /// <summary>
        /// Backs <see cref="Content"/>.
        /// </summary>
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfExpander), null,
                propertyChanged: (b, o, n) => ((SfExpander)b)._contentHost.Content = (View)n);

        /// <summary>
        /// Backs <see cref="IsExpanded"/>.
        /// </summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(SfExpander), false,
                propertyChanged: (b, o, n) => ((SfExpander)b)._contentHost.IsVisible = (bool)n);

        /// <summary>
        /// Backs <see cref="DynamicSizeMode"/>.
        /// </summary>
        public static readonly BindableProperty DynamicSizeModeProperty =
            BindableProperty.Create(nameof(DynamicSizeMode), typeof(DynamicSizeMode), typeof(SfExpander), DynamicSizeMode.Content);

        /// <summary>
        /// Backs <see cref="HeaderBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfExpander), Color.Default,
                propertyChanged: (b, o, n) => ((SfExpander)b)._headerHost.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="IconColor"/>.
        /// </summary>
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(SfExpander), Color.Default);

        private readonly ContentView _headerHost = new ContentView();
        private readonly ContentView _contentHost = new ContentView { IsVisible = false };

        /// <summary>
        /// Creates a collapsed expander.
        /// </summary>
        public SfExpander()
        {
            Spacing = 0;
            _headerHost.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnHeaderTapped) });
            Children.Add(_headerHost);
            Children.Add(_contentHost);
        }

        /// <summary>
        /// The view always shown; tapping it expands or collapses.
        /// </summary>
        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// The view shown while expanded.
        /// </summary>
        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>
        /// Whether <see cref="Content"/> is shown.
        /// </summary>
        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Which parts follow their views' size changes.
        /// </summary>
        public DynamicSizeMode DynamicSizeMode
        {
            get => (DynamicSizeMode)GetValue(DynamicSizeModeProperty);
            set => SetValue(DynamicSizeModeProperty, value);
        }

        /// <summary>
        /// Background of the header.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the expand/collapse icon.
        /// </summary>
        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        /// <summary>
        /// Does what a tap on the header does (nothing while disabled).
        /// </summary>
        public void Toggle()
        {
            OnHeaderTapped();
        }

        /// <summary>
        /// Expands or collapses after a tap on the header.
        /// </summary>
        protected virtual void OnHeaderTapped()
        {
            if (IsEnabled)
            {
                IsExpanded = !IsExpanded;
            }
        }
    }
}
