using NorveLix.Converters;
using NorveLix.Services;
using NorveLix.Services.QueueCallNumber;
using NorveLix.ViewModels.CDTesting;
using NorveLix.ViewModels.MainContent;
using NorveLix.Views.MainContent.ContinuingEducationPages;
using NorveLix.Views.MainContent.Templates;
using NorveLix.Views.MainContent.Views.MastPage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        CDTestingPageModel CDTestingModel;
        public CDTestingIssuePage(CDTestingPageModel viewModel)
        {
            InitializeComponent();
            // The model is kept in a field as well as set as the binding context.
            BindingContext = CDTestingModel = viewModel;
        }

        private DataTemplate CreateEvaluationFooterTemplate()
        {
            return new DataTemplate(() =>
            {
                // The lookup runs each time the template is inflated, not when it is created, so
                // the named page element must already exist by then; if the name is missing, page
                // is null and both bindings resolve nothing.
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

                // Bindings go through the page's BindingContext rather than the footer's own
                // context, so they follow whatever view model the page holds at the time.
                evaluationSubmitBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEvaluationFooterVisible", source: page));
                // SetAppThemeColor takes the light value first, then the dark one.
                evaluationSubmitBtn.SetAppThemeColor(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
                evaluationSubmitBtn.SetBinding(Button.CommandProperty, new Binding("BindingContext.SubmitEvaluation", source: page));
                evaluationSubmitBtn.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));

                grid.Children.Add(evaluationSubmitBtn);
                return grid;
            });
        }
    }
}
