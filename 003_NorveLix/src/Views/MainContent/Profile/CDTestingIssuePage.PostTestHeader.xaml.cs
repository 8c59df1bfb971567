/*
 * Builds the header for the post-test section of the issue page: a fixed "Posttest" title above an
 * HTML label bound to PostTestHeaderText, stacked inside a grid that carries a minimum height.
 */
using System;

using NorveLix.ViewModels.CDTesting;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        private DataTemplate CreatePostTestHeaderTemplate()
        {
            // The factory runs each time the template is realized, so every header gets its own
            // label instances.
            return new DataTemplate(() =>
            {
                var postTestTitleLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    Text = "Posttest"
                };
                // The first color applies under the light theme and the second under the dark
                // theme.
                postTestTitleLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var postTestHeaderLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextType = TextType.Html
                };
                // The path resolves against whatever BindingContext the realized header inherits,
                // since the template sets none.
                postTestHeaderLabel.SetBinding(Label.TextProperty, "PostTestHeaderText");
                postTestHeaderLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var headerStack = new StackLayout();
                headerStack.Children.Add(postTestTitleLabel);
                headerStack.Children.Add(postTestHeaderLabel);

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
