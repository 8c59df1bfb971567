/*
 * Builds the header shown on this page in code: a grid holding three stacked panels, which are a
 * thank-you note, a general evaluation introduction and a member header with name and ID. Each
 * panel's visibility and most label texts are bound through the page, looked up by name, to
 * properties of its view model, so the view model decides which panel appears. Colors switch with
 * the light or dark app theme.
 */
using NorveLix.Interfaces;
using NorveLix.ViewModels.CDTesting;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace NorveLix.Views.MainContent.Profile {
	public partial class CDTestingIssuePage : ContentPage {

		private object CreateEvaluationHeaderView() {
			// The page is looked up by its XAML name so the bindings below can use it as their
			// source. Their paths start with BindingContext, so they follow a view model that is
			// set or replaced on the page later.
			var page = FindByName("CDtestingPage");

			var grid = new Grid {
				MinimumHeightRequest = 100d
			};
			// SetAppThemeColor uses the first color under the light theme and the second under the
			// dark theme; every label below follows the same pattern.
			grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));

			// Shown once the evaluation comments have been submitted
			var thankYouLayout = new StackLayout();
			// None of the three panels sets a Grid row or column, so all of them share the same
			// cell and draw on top of each other. Which one is seen depends only on the three
			// visibility flags in the view model.
			thankYouLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.EvaluationThankyouVisible", source: page));
			var thankYouLabel = new Label {
				Padding = new Thickness(10d),
				FontFamily = "Fira-Sans-Regular",
				FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
				Text = "Thanks, your comments have been successfully submitted."
			};
			thankYouLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			thankYouLayout.Children.Add(thankYouLabel);
			grid.Children.Add(thankYouLayout);

			// General evaluation header
			var evaluationLayout = new StackLayout();
			evaluationLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEvaluationHeaderVisible", source: page));
			var evaluationTitle = new Label {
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
			evaluationTitle.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			evaluationLayout.Children.Add(evaluationTitle);
			var evaluationText = new Label {
				Padding = new Thickness(10d),
				Margin = new Thickness(0d, 0d, 0d, 25d),
				FontFamily = "AvenirMedium",
				FontSize = 16d,
				Text = "Your responses to this Evaluation Survey are important. The more complete your answers, the more we can accurately assess (1) how well this program has met your educational needs, and (2) how we can continue to provide content that matches the scope of your practice."
			};
			evaluationText.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			evaluationLayout.Children.Add(evaluationText);
			grid.Children.Add(evaluationLayout);

			// CRNA header with member name and ID
			var crnaLayout = new StackLayout();
			crnaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsCRNAHeaderVisible", source: page));
			var nameLabel = new Label {
				Padding = new Thickness(10d, 10d, 10d, 0d),
				FontFamily = "AvenirHeavy",
				FontSize = 18d,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center
			};
			// This binding has no source, so FullName is read from whatever BindingContext the
			// grid inherits where it is placed, not from the page's view model.
			nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
			nameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			crnaLayout.Children.Add(nameLabel);
			var crnaIdLabel = new Label {
				Padding = new Thickness(10d, 0d, 10d, 0d),
				FontFamily = "AvenirMedium",
				FontSize = 14d,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center
			};
			crnaIdLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.CrnaId", source: page));
			// Under the dark theme the ID uses a grey rather than white, which sets it apart from
			// the name above it.
			crnaIdLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#C8C8C8"));
			crnaLayout.Children.Add(crnaIdLabel);
			var crnaMessageLabel = new Label {
				Padding = new Thickness(10d),
				FontFamily = "AvenirMedium",
				FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label))
			};
			crnaMessageLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.CRNALectureEvaluationHeaderMessage", source: page));
			crnaMessageLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			crnaLayout.Children.Add(crnaMessageLabel);
			grid.Children.Add(crnaLayout);

			// The grid is returned as a plain object, so the caller must cast it before placing it
			// in the layout.
			return grid;
		}
	}
}
