/*
 * Builds a footer template with one outlined submit button whose visibility and command bind to
 * the page's view model rather than to the item the template is applied to.
 */
using NorveLix.Converters;
using NorveLix.Services;
using NorveLix.ViewModels.CDTesting;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Each time the template is instantiated, the lambda runs again and builds a new grid and
        /// button.
        /// </summary>
        private DataTemplate CreateEvaluationFooterTemplate()
        {
            return new DataTemplate(() =>
            {
                // Bindings below use this named element as their source, so their paths go through
                // its BindingContext instead of the footer's own.
                var page = this.FindByName<Element>("CDtestingPage");

                var grid = new Grid
                {
                    MinimumHeightRequest = 50,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(15, 10, 15, 25)
                };

                var evaluationSubmitBtn = new Button
                {
                    StyleId = "EvaluationSubmitBtn",
                    BackgroundColor = new Color(1, 1, 1, 0),
                    BorderWidth = 2,
                    CornerRadius = 10,
                    FontSize = 16,
                    FontFamily = "AvenirHeavy",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "SUBMIT"
                };

                evaluationSubmitBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEvaluationFooterVisible", source: page));
                // The first colour applies in the light theme and the second in the dark theme.
                evaluationSubmitBtn.SetAppThemeColor(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
                evaluationSubmitBtn.SetBinding(Button.CommandProperty, new Binding("BindingContext.SubmitEvaluation", source: page));
                evaluationSubmitBtn.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));

                grid.Children.Add(evaluationSubmitBtn);
                return grid;
            });
        }
    }
}
