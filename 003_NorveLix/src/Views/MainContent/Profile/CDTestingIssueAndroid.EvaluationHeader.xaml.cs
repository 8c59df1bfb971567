/*
 * Builds the header shown above the evaluation survey as one Grid that holds three alternative
 * panels: a thank-you message, the survey introduction and a member block with name, ID and credit
 * rules. Each panel's visibility is bound to its own flag, read through the BindingContext of
 * CDtestingPageAndroid, so the view model decides which panels appear. Every colour is set per app
 * theme, so it updates when the device switches between light and dark mode.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// Builds a new, detached view tree on each call, so calling it twice gives two independent
        /// headers with their own bindings.
        /// </summary>
        private View CreateEvaluationHeader()
        {
            // No row or column definitions are added, so all three panels go into the single
            // default cell and overlap each other.
            var headerGrid = new Grid
            {
                MinimumHeightRequest = 100d
            };
            // The first colour applies in light theme and the second in dark theme.
            headerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));

            // Shown once the evaluation has been submitted
            var thankYouLayout = new StackLayout();
            // The binding names CDtestingPageAndroid as its source, so the flag is read from that
            // element's BindingContext rather than from the grid's own inherited context.
            thankYouLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.EvaluationThankyouVisible", source: CDtestingPageAndroid));

            var thankYouLabel = new Label
            {
                Padding = new Thickness(10d),
                FontFamily = "Fira-Sans-Regular",
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                Text = "Thanks, your comments have been successfully submitted."
            };
            // This is the same light-blue and white pair that the other text labels use, which
            // keeps the panels consistent when they swap.
            thankYouLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            thankYouLayout.Children.Add(thankYouLabel);
            headerGrid.Children.Add(thankYouLayout);

            // Evaluation survey introduction
            var evaluationLayout = new StackLayout();
            // This uses the same source pattern as the thank-you panel, but with a separate flag,
            // so the two panels can be shown or hidden independently.
            evaluationLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEvaluationHeaderVisible", source: CDtestingPageAndroid));

            var evaluationTitleLabel = new Label
            {
                Padding = new Thickness(10d),
                FontFamily = "AvenirHeavy",
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0d, 10d, 0d, 0d),
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 5,
                MinimumWidthRequest = 200d,
                Text = "Learner Assessment and Program Evaluation"
            };
            evaluationTitleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            evaluationLayout.Children.Add(evaluationTitleLabel);

            var evaluationTextLabel = new Label
            {
                Padding = new Thickness(10d),
                Margin = new Thickness(0d, 0d, 0d, 25d),
                FontFamily = "AvenirMedium",
                FontSize = 16d,
                Text = "Your responses to this Evaluation Survey are important. The more complete your answers, the more we can accurately assess (1) how well this program has met your educational needs, and (2) how we can continue to provide content that matches the scope of your practice."
            };
            evaluationTextLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            evaluationLayout.Children.Add(evaluationTextLabel);
            headerGrid.Children.Add(evaluationLayout);

            // Member header with name and id
            var crnaLayout = new StackLayout();
            // A third flag controls the member block in the same way as the other two panels.
            crnaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsCRNAHeaderVisible", source: CDtestingPageAndroid));

            var fullNameLabel = new Label
            {
                Padding = new Thickness(10d, 10d, 10d, 0d),
                FontFamily = "AvenirHeavy",
                FontSize = 18d,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Unlike the other bindings here, this one has no source, so FullName is resolved
            // against the label's inherited BindingContext, which is whatever context the hosting
            // view gives the returned grid.
            fullNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
            fullNameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            crnaLayout.Children.Add(fullNameLabel);

            var crnaIdLabel = new Label
            {
                Padding = new Thickness(10d, -5d, 10d, 0d),
                FontFamily = "AvenirMedium",
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The ID is read through CDtestingPageAndroid, so it can come from a different object
            // than FullName above.
            crnaIdLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.CrnaId", source: CDtestingPageAndroid));
            // In dark theme the ID uses grey instead of white, which sets it apart from the name.
            crnaIdLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#C8C8C8"));
            crnaLayout.Children.Add(crnaIdLabel);

            var crnaInfoLabel = new Label
            {
                Padding = new Thickness(10d),
                FontFamily = "AvenirMedium",
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                Text = "This Evaluation Survey must be completed in full and submitted along with a completed test (passing grade of >80%) in order to receive credit for this activity."
            };
            crnaInfoLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            crnaLayout.Children.Add(crnaInfoLabel);
            headerGrid.Children.Add(crnaLayout);

            // The grid is returned without a parent, so the caller must attach it to the page.
            return headerGrid;
        }
    }
}
