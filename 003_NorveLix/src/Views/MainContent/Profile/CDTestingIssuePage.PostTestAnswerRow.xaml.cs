/*
 * Builds, for each post-test answer, a row view with a fixed 40-unit radio button column on the
 * left and an HTML-rendered answer text column filling the rest. The row's height, the radio
 * button's colors and the answer text all come from value converters that FindTemplateResource
 * looks up. It checks the page's own resources first and falls back to the application's
 * resources. The radio button's checked state is bound two-way to the item's IsSelected. A tap on
 * the row is routed to the page's PostestAnswerView_SelectionChanged handler.
 */
using NorveLix.Converters;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Profile;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.Buttons;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /*
         * Item template of an answer to a test question:
         * tapping the row calls PostestAnswerView_SelectionChanged, the radio button follows IsSelected,
         * and its colors come from CDTestingTestAnswerColorConverter depending on whether the test was submitted.
         */
        private DataTemplate CreatePostAnswerViewTemplate()
        {
            // The factory lambda runs every time the template is realized, so each answer row gets
            // its own grid, gesture recognizer, radio button and labels; nothing here is shared
            // between rows.
            return new DataTemplate(() =>
            {
                var postAnswerViewInnerGrid = new Grid
                {
                    StyleId = "PostAnswerViewInnerGridName",
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(40) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // The height converter receives the whole answer item as its value and this row's
                // grid as its parameter.
                postAnswerViewInnerGrid.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindTemplateResource("AnswerViewInnerGridLabelHeightConverter"),
                        converterParameter: postAnswerViewInnerGrid));

                var tapGestureRecognizer = new TapGestureRecognizer();
                // Every realized row subscribes the same page-level handler.
                tapGestureRecognizer.Tapped += PostestAnswerView_SelectionChanged;
                postAnswerViewInnerGrid.GestureRecognizers.Add(tapGestureRecognizer);

                var answerRadioButton = new SfRadioButton
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                answerRadioButton.SetValue(ToggleButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
                answerRadioButton.SetValue(Grid.ColumnProperty, 0);
                answerRadioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
                // TwoWay means toggling the radio button writes straight back to the answer item's
                // IsSelected property, and changes to IsSelected move the radio button.
                answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                answerRadioButton.SetBinding(ToggleButton.CheckedColorProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindTemplateResource("CDTestingTestAnswerColorConverter"),
                        converterParameter: new Binding("BindingContext.PostTest.Submitted", source: FindByName("CDtestingPage"))));
                answerRadioButton.SetBinding(ToggleButton.UncheckedColorProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindTemplateResource("CDTestingTestAnswerColorConverter"),
                        converterParameter: new Binding("PostTest.Submitted")));
                postAnswerViewInnerGrid.Children.Add(answerRadioButton);

                // This transparent, empty label is added after the radio button and spans both
                // columns, so it sits above the radio button and the answer text across the whole
                // row.
                var overlayLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Text = ""
                };
                Grid.SetColumn(overlayLabel, 0);
                Grid.SetColumnSpan(overlayLabel, 2);
                postAnswerViewInnerGrid.Children.Add(overlayLabel);

                var answerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontFamily = "AvenirMedium",
                    FontSize = 14,
                    LineHeight = 1.2
                };
                Grid.SetColumn(answerLabel, 1);
                answerLabel.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindTemplateResource("TestAnswerFormattingConverter")));
                // The first color is used under the light app theme and the second under the dark
                // theme.
                answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                // The text produced by TestAnswerFormattingConverter is rendered as HTML rather
                // than shown as plain characters.
                answerLabel.TextType = TextType.Html;
                answerLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                answerLabel.Padding = new Thickness(0);
                answerLabel.VerticalTextAlignment = TextAlignment.Center;
                postAnswerViewInnerGrid.Children.Add(answerLabel);

                return postAnswerViewInnerGrid;
            });
        }

        /// <summary>
        /// A key found in the page's Resources wins over one with the same name in the
        /// application's resources.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // If the key is in neither dictionary, the ResourceDictionary indexer throws a
            // KeyNotFoundException instead of returning null.
            return Application.Current.Resources[key];
        }
    }
}
