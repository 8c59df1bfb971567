// Stand-in for Syncfusion.XForms.TextInputLayout.SfTextInputLayout (Syncfusion.Core.XForms, licensed):
// an input view with a hint shown above it.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    /// <summary>
    /// How the input area is framed.
    /// </summary>
    public enum ContainerType
    {
        /// <summary>
        /// No frame: only the input view and its hint.
        /// </summary>
        None
    }

    /// <summary>
    /// Shows <see cref="Hint"/> above <see cref="InputView"/> (an Entry, a combo box, ...).
    /// </summary>
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        /// <summary>
        /// Backs <see cref="Hint"/>.
        /// </summary>
        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), null,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).UpdateHint());

        /// <summary>
        /// Backs <see cref="InputView"/>.
        /// </summary>
        public static readonly BindableProperty InputViewProperty =
            BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), null,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b)._inputHost.Content = (View)n);

        /// <summary>
        /// Backs <see cref="ContainerType"/>.
        /// </summary>
        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.None);

        /// <summary>
        /// Backs <see cref="FocusedColor"/>.
        /// </summary>
        public static readonly BindableProperty FocusedColorProperty =
            BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        /// <summary>
        /// Backs <see cref="UnfocusedColor"/>.
        /// </summary>
        public static readonly BindableProperty UnfocusedColorProperty =
            BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        /// <summary>
        /// Backs <see cref="ContainerBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty ContainerBackgroundColorProperty =
            BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b)._inputHost.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="InputViewPadding"/>.
        /// </summary>
        public static readonly BindableProperty InputViewPaddingProperty =
            BindableProperty.Create(nameof(InputViewPadding), typeof(Thickness), typeof(SfTextInputLayout), default(Thickness),
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b)._inputHost.Padding = (Thickness)n);

        private readonly Label _hintLabel = new Label { IsVisible = false };
        private readonly ContentView _inputHost = new ContentView();

        /// <summary>
        /// Creates the layout: the hint line, then the input view.
        /// </summary>
        public SfTextInputLayout()
        {
            Content = new StackLayout
            {
                Spacing = 0,
                Children = { _hintLabel, _inputHost }
            };
        }

        /// <summary>
        /// Text naming the input, shown above it.
        /// </summary>
        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        /// <summary>
        /// The view the user types into.
        /// </summary>
        public View InputView
        {
            get => (View)GetValue(InputViewProperty);
            set => SetValue(InputViewProperty, value);
        }

        /// <summary>
        /// How the input area is framed.
        /// </summary>
        public ContainerType ContainerType
        {
            get => (ContainerType)GetValue(ContainerTypeProperty);
            set => SetValue(ContainerTypeProperty, value);
        }

        /// <summary>
        /// Colour of the hint and frame while the input has focus.
        /// </summary>
        public Color FocusedColor
        {
            get => (Color)GetValue(FocusedColorProperty);
            set => SetValue(FocusedColorProperty, value);
        }

        /// <summary>
        /// Colour of the hint and frame while the input has no focus.
        /// </summary>
        public Color UnfocusedColor
        {
            get => (Color)GetValue(UnfocusedColorProperty);
            set => SetValue(UnfocusedColorProperty, value);
        }

        /// <summary>
        /// Background of the input area.
        /// </summary>
        public Color ContainerBackgroundColor
        {
            get => (Color)GetValue(ContainerBackgroundColorProperty);
            set => SetValue(ContainerBackgroundColorProperty, value);
        }

        /// <summary>
        /// Space around the input view inside its area.
        /// </summary>
        public Thickness InputViewPadding
        {
            get => (Thickness)GetValue(InputViewPaddingProperty);
            set => SetValue(InputViewPaddingProperty, value);
        }

        private void UpdateHint()
        {
            _hintLabel.Text = Hint;
            _hintLabel.IsVisible = !string.IsNullOrEmpty(Hint);
        }
    }
}
