using ApiSDK.Helpers;
using NorveLix.Helpers;
using NorveLix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRating.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Builds the pre-test submit button in code; colours follow IsPreTestValid, it is enabled
        /// only when the answers are valid, shown only when submitting is allowed, and runs the
        /// page's SubmitPreTest command.
        /// </summary>
        private SfButton CreatePreTestSubmitButton()
        {
            // Returns null if no element is registered under that name, and then the source-bound
            // bindings have nothing to resolve against.
            var pageReference = this.FindByName<Element>("CDtestingPage");

            var submitButton = new SfButton
            {
                StyleId = "PreTestSubmitBtn",
                MinimumHeightRequest = 44,
                Margin = new Thickness(10, 10, 10, 20),
                CornerRadius = new Thickness(10),
                BorderWidth = 2,
                Text = "SUBMIT"
            };

            // The colour bindings have no source, so they resolve against the button's own
            // inherited BindingContext, while the rest go through the page's BindingContext.
            submitButton.SetBinding(SfButton.BackgroundColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonBackgroundColorConverter")));
            submitButton.SetBinding(SfButton.BorderColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("TestBorderColorConverter")));
            submitButton.SetBinding(SfButton.CommandProperty,
                new Binding("BindingContext.SubmitPreTest", source: pageReference));
            submitButton.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("BindingContext.IsPreTestValid", source: pageReference));
            submitButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.IsPreTestSubmitAllowed", source: pageReference));
            submitButton.SetBinding(SfButton.TextColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonsTextColorConverter")));

            return submitButton;
        }

        /// <summary>
        /// Page resources win over application resources; returns null when the key is absent or
        /// the value is not an IValueConverter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out var appValue))
                return appValue as IValueConverter;

            return null;
        }
    }
}
