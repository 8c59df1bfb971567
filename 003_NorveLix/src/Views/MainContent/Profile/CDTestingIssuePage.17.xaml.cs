/*
 * Binds the page to a supplied CD testing view model and, on each appearance, clears feedback,
 * hides the play-again marks and reloads questions through the view model's command unless
 * navigation flags say to keep the current state.
 */
using NorveLix.ViewModels.MainContent.CDTesting;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;

namespace NorveLix.Views.MainContent.Profile
{
	public partial class CDTestingIssuePage : ContentPage
	{
		CDTestingViewModel viewModel;
		public CDTestingIssuePage (CDTestingViewModel viewModel)
		{
			InitializeComponent ();
			this.viewModel = viewModel;

			BindingContext = this.viewModel;
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Feedback is cleared even when the reload below is skipped.
			viewModel.SelectedTestingQuestions.StudentFeedback = null;
			HideImages();
			if (!viewModel.IsBusy) {
				// These flags act once: clearing them before returning means the next appearance
				// reloads, while this one keeps the current questions.
				if (viewModel.NavigateFromWeb || viewModel.NavigateFromForward) {
					viewModel.NavigateFromWeb = false;
					viewModel.NavigateFromForward = false;
					return;
				}
				viewModel.QuestionAndAnswerCommand.Execute(null);
			}
		}
		public void HideImages()
		{
			this.imagechkPlayAgain.IsVisible = false;
			this.imagechkPlayAgainWhiteTheme.IsVisible = false;
		}
		DataTemplate CreatePostTestHeaderTemplate()
		{
			// Each realization builds fresh views; SetAppThemeColor takes the light colour first,
			// then the dark one.
			return new DataTemplate(() => {
				var postTestLabel = new Label {
					Padding = new Thickness(10),
					FontFamily = "AvenirHeavy",
					FontSize = 16,
					Text = "Posttest"
				};
				postTestLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

				var headerLabel = new Label {
					Padding = new Thickness(10),
					FontFamily = "AvenirHeavy",
					FontSize = 16,
					LineBreakMode = LineBreakMode.WordWrap,
					TextType = TextType.Html
				};
				// Resolved against whatever binding context the template's content receives; the
				// text is rendered as HTML.
				headerLabel.SetBinding(Label.TextProperty, "PostTestHeaderText");
				headerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

				var headerStack = new StackLayout();
				headerStack.Children.Add(postTestLabel);
				headerStack.Children.Add(headerLabel);

				var headerGrid = new Grid {
					MinimumHeightRequest = 100
				};
				headerGrid.Children.Add(headerStack);
				return headerGrid;
			});
		}
	}
}
