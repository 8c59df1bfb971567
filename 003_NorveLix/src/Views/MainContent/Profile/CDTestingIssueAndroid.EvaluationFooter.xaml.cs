/*
 * Builds a reusable footer template holding a single green Submit button. Each time the template
 * is used, it creates a fresh grid and button. The button's command and visibility are bound to
 * the page's own view model rather than to whatever context the footer receives.
 */
using NorveLix.ViewModels.CDTesting;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        private DataTemplate CreateEvaluationFooterTemplate()
        {
            // The factory runs on every instantiation, so no controls are shared between footer
            // instances.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HeightRequest = 50,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(15, 10, 15, 25)
                };

                var evaluationSubmitBtn = new Button
                {
                    StyleId = "EvaluationSubmitBtn",
                    BackgroundColor = Color.FromRgb(154, 214, 115),
                    FontSize = 16,
                    FontFamily = "AvenirHeavy",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "Submit",
                    TextTransform = TextTransform.None,
                    TextColor = Color.White
                };

                // Giving each grid its own name scope lets name lookups within that footer resolve
                // the button.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("EvaluationSubmitBtn", evaluationSubmitBtn);

                // With `source: this`, the path resolves against the page, so the command still
                // comes from the page's view model.
                evaluationSubmitBtn.SetBinding(Button.CommandProperty, new Binding("BindingContext.SubmitEvaluation", source: this));
                evaluationSubmitBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEvaluationFooterVisible", source: this));

                grid.Children.Add(evaluationSubmitBtn);
                return grid;
            });
        }
    }
}
