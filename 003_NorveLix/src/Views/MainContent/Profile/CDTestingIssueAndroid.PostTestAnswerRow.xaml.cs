/*
 * Builds, in code, one post-test answer row: a horizontal layout holding a radio button and an
 * HTML label, both bound to the answer item. Margins, colours and text come from converters looked
 * up with FindResource, so those resources must be resolvable when this runs.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorveLix.Views.MainContent.Profile {
	public partial class CDTestingIssueAndroid : ContentPage {
		/// <summary>
		/// Builds one post-test answer row per item; the item itself is the binding context, which is
		/// why most bindings use the "." path.
		/// </summary>
		private object CreatePostTestAnswerView() {
			// InputTransparent lets touches fall through the row to its container, so selection is
			// handled there rather than by the radio button.
			var answerLayout = new StackLayout {
				InputTransparent = true,
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0)
			};
			// A fresh name scope per row keeps names inside one row apart from every other row
			// built by this method.
			NameScope.SetNameScope(answerLayout, new NameScope());

			var commonStates = new VisualStateGroup { Name = "CommonStates" };
			commonStates.States.Add(new VisualState { Name = "Normal" });
			// The "Selected" state keeps the background transparent, so a selected row shows no
			// highlight.
			var selectedState = new VisualState { Name = "Selected" };
			selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			commonStates.States.Add(selectedState);
			VisualStateManager.GetVisualStateGroups(answerLayout).Add(commonStates);

			var answerRadioButton = new SfRadioButton();
			answerRadioButton.SetBinding(View.MarginProperty, new Binding(".",
				converter: FindResource("EvaluationMarginThicknessConverter") as IValueConverter,
				converterParameter: "radio-template1"));
			answerRadioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
			// TwoWay keeps the item's IsSelected and the radio button's checked state in step in
			// both directions.
			answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
			answerRadioButton.SetBinding(ToggleButton.CheckedColorProperty, new Binding(".",
				converter: FindResource("CDTestingTestAnswerColorConverter") as IValueConverter,
				converterParameter: new Binding("BindingContext.PostTest.Submitted", source: this)));
			answerRadioButton.SetBinding(ToggleButton.UncheckedColorProperty, new Binding(".",
				converter: FindResource("CDTestingTestAnswerColorConverter") as IValueConverter,
				converterParameter: new Binding("PostTest.Submitted")));
			answerLayout.Children.Add(answerRadioButton);

			var answerLabel = new Label {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				FontFamily = "AvenirLTStd-Roman",
				FontSize = 14,
				LineHeight = 1.2,
				TextType = TextType.Html,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			answerLabel.SetBinding(View.MarginProperty, new Binding(".",
				converter: FindResource("EvaluationMarginThicknessConverter") as IValueConverter,
				converterParameter: "label-template2"));
			// The converter's output is rendered as HTML because TextType is Html.
			answerLabel.SetBinding(Label.TextProperty, new Binding(".",
				converter: FindResource("TestAnswerFormattingConverter") as IValueConverter));
			// Dark blue text under the light theme and white under the dark theme.
			answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
			answerLayout.Children.Add(answerLabel);

			return answerLayout;
		}
	}
}
