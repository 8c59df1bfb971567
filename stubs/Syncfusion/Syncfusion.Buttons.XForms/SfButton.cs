// Stand-in for Syncfusion.XForms.Buttons.SfButton (Syncfusion.Buttons.XForms, licensed): a bordered
// button showing its Text (or its own Content) that runs Command and raises Clicked when pressed, and
// that, as Xamarin.Forms buttons do, is enabled only while its Command can run.
using System;
using System.Windows.Input;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// Where the button's icon sits next to its text.
    /// </summary>
    public enum Alignment
    {
        /// <summary>
        /// Before the text.
        /// </summary>
        Start,

        /// <summary>
        /// Left of the text.
        /// </summary>
        Left
    }

    /// <summary>
    /// A button. Its content is a label showing <see cref="Text"/> unless Content is set. A phone presses
    /// it through <see cref="IButtonController.SendClicked"/> (or <see cref="SendClicked"/>).
    /// </summary>
    public class SfButton : SfBorder, IButtonController
    {
        /// <summary>
        /// Backs <see cref="Text"/>.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), null);

        /// <summary>
        /// Backs <see cref="TextColor"/>.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default);

        /// <summary>
        /// Backs <see cref="FontSize"/>.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), 14d);

        /// <summary>
        /// Backs <see cref="FontFamily"/>.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfButton), null);

        /// <summary>
        /// Backs <see cref="FontAttributes"/>.
        /// </summary>
        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfButton), FontAttributes.None);

        /// <summary>
        /// Backs <see cref="HorizontalTextAlignment"/>.
        /// </summary>
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        /// <summary>
        /// Backs <see cref="VerticalTextAlignment"/>.
        /// </summary>
        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        /// <summary>
        /// Backs <see cref="Command"/>.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), null, propertyChanging: OnCommandChanging, propertyChanged: OnCommandChanged);

        /// <summary>
        /// Backs <see cref="CommandParameter"/>.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton), null, propertyChanged: (b, o, n) => ((SfButton)b).CommandCanExecuteChanged(b, EventArgs.Empty));

        /// <summary>
        /// Backs <see cref="BorderThickness"/>.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(SfButton), default(Thickness));

        /// <summary>
        /// Backs <see cref="BackgroundGradient"/>.
        /// </summary>
        public static readonly BindableProperty BackgroundGradientProperty =
            BindableProperty.Create(nameof(BackgroundGradient), typeof(SfLinearGradientBrush), typeof(SfButton), null);

        /// <summary>
        /// Backs <see cref="ImageAlignment"/>.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(Alignment), typeof(SfButton), Alignment.Start);

        /// <summary>
        /// Backs <see cref="ShowIcon"/>.
        /// </summary>
        public static readonly BindableProperty ShowIconProperty =
            BindableProperty.Create(nameof(ShowIcon), typeof(bool), typeof(SfButton), false);

        /// <summary>
        /// Backs <see cref="EnableRippleEffect"/>.
        /// </summary>
        public static readonly BindableProperty EnableRippleEffectProperty =
            BindableProperty.Create(nameof(EnableRippleEffect), typeof(bool), typeof(SfButton), true);

        /// <summary>
        /// Creates a button whose content is a label showing <see cref="Text"/>.
        /// </summary>
        public SfButton()
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.FontAttributesProperty, new Binding(nameof(FontAttributes), source: this));
            label.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding(nameof(HorizontalTextAlignment), source: this));
            label.SetBinding(Label.VerticalTextAlignmentProperty, new Binding(nameof(VerticalTextAlignment), source: this));
            Content = label;
        }

        /// <summary>
        /// Raised when the button is pressed, after <see cref="Command"/> has run.
        /// </summary>
        public event EventHandler<EventArgs> Clicked;

        /// <summary>
        /// Text shown on the button.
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
        /// Bold and italic of the text.
        /// </summary>
        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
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
        /// Vertical placement of the text.
        /// </summary>
        public TextAlignment VerticalTextAlignment
        {
            get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
            set => SetValue(VerticalTextAlignmentProperty, value);
        }

        /// <summary>
        /// Runs when the button is pressed, if it can run with <see cref="CommandParameter"/>.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Passed to <see cref="Command"/>.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Width of the border on each side.
        /// </summary>
        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// Gradient painted behind the content.
        /// </summary>
        public SfLinearGradientBrush BackgroundGradient
        {
            get => (SfLinearGradientBrush)GetValue(BackgroundGradientProperty);
            set => SetValue(BackgroundGradientProperty, value);
        }

        /// <summary>
        /// Where an icon sits next to the text.
        /// </summary>
        public Alignment ImageAlignment
        {
            get => (Alignment)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        /// <summary>
        /// Whether an icon is shown next to the text.
        /// </summary>
        public bool ShowIcon
        {
            get => (bool)GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }

        /// <summary>
        /// Whether a press shows a ripple.
        /// </summary>
        public bool EnableRippleEffect
        {
            get => (bool)GetValue(EnableRippleEffectProperty);
            set => SetValue(EnableRippleEffectProperty, value);
        }

        /// <summary>
        /// Stops following the command that is replaced.
        /// </summary>
        static void OnCommandChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue is ICommand command)
            {
                command.CanExecuteChanged -= ((SfButton)bindable).CommandCanExecuteChanged;
            }
        }

        /// <summary>
        /// Follows the new command's CanExecute; with no command the button is enabled.
        /// </summary>
        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (SfButton)bindable;
            if (newValue is ICommand command)
            {
                command.CanExecuteChanged += button.CommandCanExecuteChanged;
                button.CommandCanExecuteChanged(button, EventArgs.Empty);
            }
            else
            {
                button.SetValueCore(IsEnabledProperty, true, Xamarin.Forms.Internals.SetValueFlags.None);
            }
        }

        /// <summary>
        /// Enables the button as its command can run, as Xamarin.Forms' Button does: the value is set
        /// without clearing a binding of IsEnabled.
        /// </summary>
        void CommandCanExecuteChanged(object sender, EventArgs e)
        {
            if (Command != null)
            {
                SetValueCore(IsEnabledProperty, Command.CanExecute(CommandParameter), Xamarin.Forms.Internals.SetValueFlags.None);
            }
        }

        /// <summary>
        /// Presses the button: when enabled, runs <see cref="Command"/> (if it can run) and raises
        /// <see cref="Clicked"/>.
        /// </summary>
        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }

            var command = Command;
            var parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }

            Clicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the pressed state.
        /// </summary>
        void IButtonController.SendPressed()
        {
            if (IsEnabled)
            {
                VisualStateManager.GoToState(this, "Pressed");
            }
        }

        /// <summary>
        /// Leaves the pressed state.
        /// </summary>
        void IButtonController.SendReleased()
        {
            VisualStateManager.GoToState(this, IsEnabled ? VisualStateManager.CommonStates.Normal : VisualStateManager.CommonStates.Disabled);
        }
    }
}
