/*
 * Builds one evaluation answer row for the page as a view that takes its data from its binding
 * context. The row is a two-column grid: a radio button in a fixed 40-unit column, and an HTML
 * answer label filling the rest. A transparent empty label spans both columns. The selection state
 * is bound two-way to IsSelected. Tapping the row runs the page's
 * EvaluationAnswerView_SelectionChanged.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        private View CreateEvaluationAnswerView()
        {
            var answerGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Gives the grid its own name scope and registers it there, so the name resolves
            // inside each row built by this method.
            var nameScope = new NameScope();
            NameScope.SetNameScope(answerGrid, nameScope);
            ((INameScope)nameScope).RegisterName("EvaluationAnswerViewInnerGridName", answerGrid);
            if (answerGrid.StyleId == null)
            {
                answerGrid.StyleId = "EvaluationAnswerViewInnerGridName";
            }

            object heightConverter;
            // Looks up the height converter in the page's resources first, then falls back to the
            // application resources. If neither has the key, the indexer lookup on the application
            // resources fails.
            if (!Resources.TryGetValue("AnswerViewInnerGridLabelHeightConverter", out heightConverter))
            {
                heightConverter = Application.Current.Resources["AnswerViewInnerGridLabelHeightConverter"];
            }
            // The path "." passes the whole binding context to the converter, and the grid itself
            // goes in as the parameter.
            answerGrid.SetBinding(VisualElement.HeightRequestProperty,
                new Binding(".", converter: (IValueConverter)heightConverter, converterParameter: answerGrid));

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += EvaluationAnswerView_SelectionChanged;
            answerGrid.GestureRecognizers.Add(tapGesture);

            var answerRadioButton = new SfRadioButton
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 10
            };
            Grid.SetColumn(answerRadioButton, 0);
            // Two-way, so checking the button writes IsSelected back to the bound item.
            answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
            // Light-theme color first, dark-theme color second; checked and unchecked use the same
            // pair.
            answerRadioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
            answerRadioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
            answerGrid.Children.Add(answerRadioButton);

            var overlayLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Text = ""
            };
            // Added after the radio button, so it is layered above it; the answer label, added
            // later, sits above this one in column 1.
            Grid.SetColumn(overlayLabel, 0);
            Grid.SetColumnSpan(overlayLabel, 2);
            answerGrid.Children.Add(overlayLabel);

            var answerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14,
                FontFamily = "AvenirMedium",
                VerticalTextAlignment = TextAlignment.Center,
                TextType = TextType.Html
            };
            Grid.SetColumn(answerLabel, 1);
            // Android and iOS get no padding, and every other platform gets 6 units of top
            // padding.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                case Device.iOS:
                    answerLabel.Padding = new Thickness(0, 0, 0, 0);
                    break;
                default:
                    answerLabel.Padding = new Thickness(0, 6, 0, 0);
                    break;
            }
            // The answer text is rendered as HTML because TextType is Html.
            answerLabel.SetBinding(Label.TextProperty, "AnswerText");
            answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            answerGrid.Children.Add(answerLabel);

            return answerGrid;
        }
    }
}
