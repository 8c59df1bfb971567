using System;

using NorveLix.ViewModels.CDTesting;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
		public CDTestingIssuePage ()
		{
			InitializeComponent ();
            InitializeLocalisedStrings();
		}
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only a CourseDetailViewModel context gets the reset hook; any other binding context
            // leaves the page without one.
            if (BindingContext is CourseDetailViewModel)
            {
                var viewModel = (CourseDetailViewModel)BindingContext;
                // Subscribing on every appearance with no matching unsubscribe here means repeated
                // appearances can register the handler more than once, so the reset may run
                // several times per message.
                MessagingCenter.Subscribe<TabHeaderViewModel>(this, "RegTabHeaderViewModel", (s) =>
                {
                    viewModel.SetInputsToDefaultState();
                });
            }
        }

        private DataTemplate CreatePostTestHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var postTestTitleLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    Text = "Posttest"
                };
                // The first colour applies in the light theme, the second in the dark theme.
                postTestTitleLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var postTestHeaderLabel = new Label
                {
                    Padding = new Thickness(10),
                    FontFamily = "AvenirHeavy",
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextType = TextType.Html
                };
                // The binding path is resolved against the item's binding context, so the property
                // must exist there or the label stays blank.
                postTestHeaderLabel.SetBinding(Label.TextProperty, "PostTestHeaderText");
                postTestHeaderLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

                var headerStack = new StackLayout();
                headerStack.Children.Add(postTestTitleLabel);
                headerStack.Children.Add(postTestHeaderLabel);

                // MinimumHeightRequest keeps the header at least 100 units tall even when the HTML
                // description is empty.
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
