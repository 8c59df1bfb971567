/*
 * Builds, in code, the row template for one pre-test answer on the audio player page: a two-column
 * grid with a radio button in a 40-unit column and the answer text filling the rest. The radio
 * button's checked state binds two-way to the item's IsSelected. Both of its colours come from a
 * converter that gets the whole item, plus a Binding to PreTest.AllowSubmit on the page view model
 * as its parameter. Converters are looked up by key, first in the page's resources and then in the
 * application's.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace NorveLix.Views.Player
{
	public partial class AudioPlayerPage : ContentPage
	{
        #region Pre-Test Answer Template
        private DataTemplate CreatePreTestAnswerTemplate()
        {
            // The factory runs for each realized item, so every row gets its own controls, and the
            // item becomes their binding context.
            return new DataTemplate(() =>
            {
                var answerGrid = new Grid
                {
                    Margin = new Thickness(0d, 0d, 0d, 0d),
                    Padding = new Thickness(0d),
                    ColumnSpacing = 0d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // The fixed 40-unit column holds the radio button; the star column takes all
                // remaining width for the answer text.
                answerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                answerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var answerRadioButton = new SfRadioButton
                {
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(answerRadioButton, 0);
                // The checked and unchecked colour bindings share one converter and parameter, so
                // both colours follow the same rule for the item.
                answerRadioButton.SetBinding(ToggleButton.CheckedColorProperty, new Binding(".")
                {
                    Converter = GetConverter("PretestAnswerColorConverter"),
                    ConverterParameter = new Binding("PreTest.AllowSubmit", source: PlayerPageViewModel)
                });
                // TwoWay writes a tap back to the item's IsSelected.
                answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                answerRadioButton.SetBinding(ToggleButton.UncheckedColorProperty, new Binding(".")
                {
                    Converter = GetConverter("PretestAnswerColorConverter"),
                    ConverterParameter = new Binding("PreTest.AllowSubmit", source: PlayerPageViewModel)
                });
                answerGrid.Children.Add(answerRadioButton);

                // Added after the radio button and before the answer text, so in the grid's
                // stacking it lies over the button but under the text.
                var overlayLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "",
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(overlayLabel, 0);
                Grid.SetColumnSpan(overlayLabel, 2);
                answerGrid.Children.Add(overlayLabel);

                // Android gets no padding, while other platforms get a 15-unit top inset.
                var answerLabel = new Label
                {
                    Padding = Device.RuntimePlatform == Device.Android
                        ? new Thickness(0, 0, 0, 0)
                        : new Thickness(0, 15, 0, 0),
                    FontFamily = "AvenirLTStd-Roman",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextType = TextType.Html,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(answerLabel, 1);
                // The text is the whole item run through the formatting converter and rendered as
                // HTML.
                answerLabel.SetBinding(Label.TextProperty, new Binding(".")
                {
                    Converter = GetConverter("TestAnswerFormattingConverter")
                });
                // Blue in the light theme, white in the dark theme.
                answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                answerGrid.Children.Add(answerLabel);

                return answerGrid;
            });
        }

        /// <summary>
        /// Page resources win over application resources; returns null if neither holds the key or
        /// the found value is not an IValueConverter.
        /// </summary>
        private IValueConverter GetConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            // Reuses the out variable from the page lookup; this is reached only when that lookup
            // fails.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
        #endregion
    }
}
