/*
 * Builds the reusable header shown above the pretest questions: a title and an instruction label
 * stacked inside a grid, each coloured for the light or dark app theme.
 */
using ApiSDK;
using Syncfusion.XForms.Buttons;
using NorveLix.Services;
using NorveLix.ViewModels.CDTesting;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Static, so it is resolved once for the class and shared by every page instance;
        /// App.ServiceProvider must be configured before the page type is first used.
        /// </summary>
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        private static DataTemplate CreatePretestHeaderTemplate()
        {
            // The factory runs each time the template is instantiated, so every header gets fresh
            // label and layout objects.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    Text = "Pretest"
                };
                // The first colour applies in the light theme and the second in the dark theme.
                titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var instructionLabel = new Label
                {
                    Padding = new Thickness(10, 5, 0, 20),
                    FontFamily = "AvenirMedium",
                    FontSize = 16,
                    Text = "Please complete this Pretest before listening to the audio program or reviewing the Written Summary. You may take the Pretest only once."
                };
                instructionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var headerStack = new StackLayout();
                headerStack.Children.Add(titleLabel);
                headerStack.Children.Add(instructionLabel);

                // The grid asks layout for a minimum of 100 units of height.
                var headerGrid = new Grid
                {
                    MinimumHeightRequest = 100
                };
                headerGrid.Children.Add(headerStack);
                return headerGrid;
            });
        }
    }
}
