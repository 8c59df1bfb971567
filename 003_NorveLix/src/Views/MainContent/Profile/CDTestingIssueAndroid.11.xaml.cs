using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorveLix.Views.MainContent.Profile {
	public partial class CDTestingIssueAndroid : ContentPage {
		private sealed partial class TemplateScope {
			internal sealed partial class AnswerOptionTemplate {
				/// <summary>
				/// Builds one answer row per item; the item itself is the binding context, which is
				/// why most bindings use the "." path.
				/// </summary>
				internal object LoadDataTemplate() {
					var answerLayout = new StackLayout {
						InputTransparent = true,
						Orientation = StackOrientation.Horizontal,
						Margin = new Thickness(0)
					};
					// The row gets its own name scope, so names declared in the template do not
					// clash between rows.
					NameScope.SetNameScope(answerLayout, new NameScope());

					var commonStates = new VisualStateGroup { Name = "CommonStates" };
					commonStates.States.Add(new VisualState { Name = "Normal" });
					var selectedState = new VisualState { Name = "Selected" };
					selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
					commonStates.States.Add(selectedState);
					VisualStateManager.GetVisualStateGroups(answerLayout).Add(commonStates);

					var answerRadioButton = new SfRadioButton();
					answerRadioButton.SetBinding(View.MarginProperty, new Binding(".",
						converter: FindResource("EvaluationMarginThicknessConverter") as IValueConverter,
						converterParameter: "radio-template1"));
					answerRadioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
					answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
					answerRadioButton.SetBinding(ToggleButton.CheckedColorProperty, new Binding(".",
						converter: FindResource("CDTestingTestAnswerColorConverter") as IValueConverter,
						converterParameter: new Binding("BindingContext.PostTest.Submitted", source: FindReference("CDtestingPageAndroid"))));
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
					answerLabel.SetBinding(Label.TextProperty, new Binding(".",
						converter: FindResource("TestAnswerFormattingConverter") as IValueConverter));
					answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
					answerLayout.Children.Add(answerLabel);

					return answerLayout;
				}

				object FindResource(string key) {
					// Searches the template's parent elements in their stored order and returns
					// the first dictionary holding the key, so nearer scopes win over application
					// resources.
					foreach (var value in parentValues) {
						// IsResourcesCreated is checked first so the search reads only existing
						// dictionaries and never creates an empty one as a side effect.
						if (value is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var resource))
							return resource;
					}
					if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
						return appResource;
					// A missing key yields null, and the "as IValueConverter" casts then leave
					// that binding with no converter.
					return null;
				}

				object FindReference(string name) {
					foreach (var value in parentValues) {
						// Parents that are not BindableObject cannot carry a name scope and are
						// skipped.
						if (value is BindableObject bindable) {
							var found = NameScope.GetNameScope(bindable)?.FindByName(name);
							if (found != null)
								return found;
						}
					}
					return null;
				}
			}
		}
	}
}
