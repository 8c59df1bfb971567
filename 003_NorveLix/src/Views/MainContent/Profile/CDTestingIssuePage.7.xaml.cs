/*
 * Builds, for CDTestingIssuePage, a data template for a header that shows a "Pretest" title above
 * a note that the pretest comes first and may be taken once.
 */
using System.Timers;
using NorveLix.Models;
using NorveLix.ViewModels.CDTesting;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        private static DataTemplate CreatePretestHeaderTemplate()
        {
            // The lambda runs each time the template is instantiated, so every use gets its own
            // grid and labels.
            return new DataTemplate(() =>
            {
                // Asks for at least 100 units of height even if the labels need less.
                var grid = new Grid { MinimumHeightRequest = 100 };
                var stack = new StackLayout();

                var titleLabel = new Label
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    Text = "Pretest"
                };
                // The first color applies under the light theme and the second under the dark
                // theme.
                titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                stack.Children.Add(titleLabel);

                // Left padding 10 lines up with the title, and the 20 at the bottom leaves space
                // below the instruction.
                var instructionLabel = new Label
                {
                    Padding = new Thickness(10, 5, 0, 20),
                    FontFamily = "AvenirMedium",
                    FontSize = 16,
                    Text = "Please complete this Pretest before listening to the audio program or reviewing the Written Summary. You may take the Pretest only once."
                };
                instructionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                stack.Children.Add(instructionLabel);

                grid.Children.Add(stack);
                return grid;
            });
        }
    }
}
