/*
 * Builds the pre-test submit button in code and ties its colours, command, enabled state and
 * visibility to view-model flags through bindings, returning it for the caller to place in the
 * layout.
 */
using NorveLix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        private SfButton CreatePreTestSubmitButton()
        {
            // Command, enabled and visible bindings read through this named element's
            // BindingContext, so they resolve against the page's context rather than whatever
            // context the button later inherits.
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

            // Colour bindings set no source, so they follow the button's own inherited
            // BindingContext and convert IsPreTestValid into background, border and text colours.
            submitButton.SetBinding(SfButton.BackgroundColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonBackgroundColorConverter")));
            submitButton.SetBinding(SfButton.BorderColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("TestBorderColorConverter")));
            submitButton.SetBinding(SfButton.CommandProperty,
                new Binding("BindingContext.SubmitPreTest", source: pageReference));
            // Enabled uses the same IsPreTestValid flag as the colours, but read from the page's
            // context.
            submitButton.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("BindingContext.IsPreTestValid", source: pageReference));
            submitButton.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.IsPreTestSubmitAllowed", source: pageReference));
            submitButton.SetBinding(SfButton.TextColorProperty,
                new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonsTextColorConverter")));

            return submitButton;
        }
    }
}
