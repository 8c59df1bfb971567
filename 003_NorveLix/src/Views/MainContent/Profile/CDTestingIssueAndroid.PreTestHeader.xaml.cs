/*
 * Code-behind for a page that loads its XAML layout and can build a header template showing a
 * Pretest title and single-attempt instructions in theme-aware colors.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        public CDTestingIssueAndroid()
        {
            InitializeComponent();
        }

        private static DataTemplate CreatePretestHeaderTemplate()
        {
            // The factory runs each time the template is instantiated, so every header gets its
            // own new labels and layout.
            return new DataTemplate(() =>
            {
                var title = new Label
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    Text = "Pretest"
                };
                // The first color applies under the light theme and the second under dark; the
                // instructions label uses the same pair.
                title.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var instructions = new Label
                {
                    Padding = new Thickness(10, 5, 0, 20),
                    FontFamily = "AvenirMedium",
                    FontSize = 16,
                    Text = "Please complete this Pretest before listening to the audio program or reviewing the Written Summary. You may take the Pretest only once."
                };
                instructions.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var layout = new StackLayout();
                layout.Children.Add(title);
                layout.Children.Add(instructions);

                // The grid is the template's root view and requests a minimum height of 100.
                var grid = new Grid
                {
                    MinimumHeightRequest = 100
                };
                grid.Children.Add(layout);
                return grid;
            });
        }
    }
}
