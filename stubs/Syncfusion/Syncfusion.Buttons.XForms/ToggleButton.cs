// Stand-in for Syncfusion.XForms.Buttons.ToggleButton and StateChangedEventArgs (Syncfusion.Buttons.XForms,
// licensed): the checkable base of SfCheckBox and SfRadioButton, drawn as a Xamarin.Forms CheckBox and a label.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// Tells the new state of a check box or radio button.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the state <paramref name="isChecked"/>.
        /// </summary>
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        /// <summary>
        /// The new state: checked, unchecked, or null for indeterminate.
        /// </summary>
        public bool? IsChecked { get; }
    }

    /// <summary>
    /// A checkable button. It shows a Xamarin.Forms CheckBox (toggling it changes <see cref="IsChecked"/>)
    /// and a label with <see cref="Text"/>; <see cref="Toggle"/> does what a tap does.
    /// </summary>
    public abstract class ToggleButton : ContentView
    {
        /// <summary>
        /// Backs <see cref="IsChecked"/>.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ToggleButton)b).OnIsCheckedChanged());

        /// <summary>
        /// Backs <see cref="Text"/>.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton), null);

        /// <summary>
        /// Backs <see cref="TextColor"/>.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ToggleButton), Color.Default);

        /// <summary>
        /// Backs <see cref="FontSize"/>.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ToggleButton), 14d);

        /// <summary>
        /// Backs <see cref="FontFamily"/>.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ToggleButton), null);

        /// <summary>
        /// Backs <see cref="HorizontalTextAlignment"/>.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(ToggleButton), TextAlignment.Start);

        /// <summary>
        /// Backs <see cref="CheckedColor"/>.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(ToggleButton), Color.Default,
                propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateBoxColor());

        /// <summary>
        /// Backs <see cref="UncheckedColor"/>.
        /// </summary>
        public static readonly BindableProperty UncheckedColorProperty =
            BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(ToggleButton), Color.Default,
                propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateBoxColor());

        private readonly CheckBox _box = new CheckBox();

        /// <summary>
        /// Creates the check mark and the label beside it.
        /// </summary>
        protected ToggleButton()
        {
            _box.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            _box.CheckedChanged += (sender, e) => OnBoxToggled(e.Value);

            var label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding(nameof(HorizontalTextAlignment), source: this));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _box, label }
            };
            UpdateBoxColor();
        }

        /// <summary>
        /// Raised whenever <see cref="IsChecked"/> changes, by a tap or by code.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// Checked, unchecked, or null for indeterminate.
        /// </summary>
        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Text shown beside the check mark.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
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
        /// Size of the text.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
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
        /// Horizontal placement of the text.
        /// </summary>
        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        /// <summary>
        /// Colour of the check mark while checked.
        /// </summary>
        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        /// <summary>
        /// Colour of the check mark while unchecked.
        /// </summary>
        public Color UncheckedColor
        {
            get => (Color)GetValue(UncheckedColorProperty);
            set => SetValue(UncheckedColorProperty, value);
        }

        /// <summary>
        /// Does what a tap does (nothing while disabled).
        /// </summary>
        public void Toggle()
        {
            if (IsEnabled)
            {
                OnBoxToggled(IsChecked != true);
            }
        }

        /// <summary>
        /// Takes a tap that asks for the state <paramref name="requested"/>; a check box follows it.
        /// </summary>
        protected virtual void OnTapped(bool requested)
        {
            IsChecked = requested;
        }

        private void OnBoxToggled(bool requested)
        {
            if (requested != (IsChecked == true))
            {
                OnTapped(requested);
            }

            // The tap may have been refused (a checked radio button stays checked).
            _box.IsChecked = IsChecked == true;
        }

        private void OnIsCheckedChanged()
        {
            _box.IsChecked = IsChecked == true;
            UpdateBoxColor();
            StateChanged?.Invoke(this, new StateChangedEventArgs(IsChecked));
        }

        private void UpdateBoxColor()
        {
            _box.Color = IsChecked == true ? CheckedColor : UncheckedColor;
        }
    }
}
