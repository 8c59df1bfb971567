/*
 * Builds the pre-test SUBMIT button in code and looks up value converters in page or application
 * resources. The button's background, border color, text color and enabled state all follow
 * IsPreTestValid, and its command binds to SubmitPreTest. Its visibility instead follows
 * IsPreTestSubmitAllowed on PlayerPageViewModel.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        private View LoadPreTestSubmitTemplate()
        {
            var PreTestSubmitBtn = new SfButton();
                // Bindings without a source resolve against the button's inherited BindingContext,
                // so whatever context holds the returned view must expose IsPreTestValid and
                // SubmitPreTest.
                PreTestSubmitBtn.SetBinding(
                    SfButton.BackgroundColorProperty,
                    new Binding(
                        "IsPreTestValid",
                        converter: FindConverter("PostTestButtonBackgroundColorConverter")));
                PreTestSubmitBtn.SetBinding(
                    SfButton.BorderColorProperty,
                    new Binding(
                        "IsPreTestValid",
                        converter: FindConverter("TestBorderColorConverter")));
                PreTestSubmitBtn.BorderWidth = 2;
                PreTestSubmitBtn.SetBinding(
                    SfButton.CommandProperty,
                    new Binding("SubmitPreTest"));
                PreTestSubmitBtn.CornerRadius =10;
                PreTestSubmitBtn.HeightRequest = 44;
                PreTestSubmitBtn.SetBinding(
                    VisualElement.IsEnabledProperty,
                    new Binding("IsPreTestValid"));
                // The explicit source ties visibility to PlayerPageViewModel, whatever context the
                // button inherits.
                PreTestSubmitBtn.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(
                        "IsPreTestSubmitAllowed",
                        source: PlayerPageViewModel));
                PreTestSubmitBtn.Margin = new Thickness(10, 10, 10, 20);
                PreTestSubmitBtn.StyleId = "PreTestSubmitBtn";
                PreTestSubmitBtn.Text = "SUBMIT";
                PreTestSubmitBtn.SetBinding(
                    SfButton.TextColorProperty,
                    new Binding(
                        "IsPreTestValid",
                        converter: FindConverter("PostTestButtonsTextColorConverter")));
            return PreTestSubmitBtn;
        }

        private IValueConverter FindConverter(string key)
        {
            // Page resources are checked first, so a page converter with the same key overrides
            // the application one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            // The indexer throws when the key is absent, and the cast throws when the resource is
            // not an IValueConverter.
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
