/*
 * Builds a header template for a post-test section: a fixed title above a word-wrapping HTML label
 * bound to PostTestHeaderText, both recoloured by app theme, stacked inside a grid.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// The expression-bodied property builds a new DataTemplate on every read, so callers get a
        /// separate instance each time.
        /// </summary>
        private static DataTemplate PostTestHeaderTemplate => new DataTemplate(() =>
        {
            var titleLabel = new Label
            {
                Padding = new Thickness(10),
                FontFamily = "AvenirHeavy",
                FontSize = 16,
                Text = "Posttest"
            };
            // The first colour applies in the light theme and the second in the dark theme.
            titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

            var headerLabel = new Label
            {
                Padding = new Thickness(10),
                FontFamily = "AvenirHeavy",
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap,
                TextType = TextType.Html
            };
            // The path resolves against the BindingContext of the view made from this template,
            // and the Html text type renders markup in that string.
            headerLabel.SetBinding(Label.TextProperty, "PostTestHeaderText");
            headerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

            var stack = new StackLayout();
            stack.Children.Add(titleLabel);
            stack.Children.Add(headerLabel);

            var grid = new Grid { MinimumHeightRequest = 100 };
            grid.Children.Add(stack);
            return grid;
        });
    }
}
