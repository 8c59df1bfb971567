/*
 * Defines a Xamarin.Forms page whose constructor loads its XAML layout, and builds a list-item
 * template for answer choices. Each item is a two-column grid: a radio button bound two-way to the
 * item's IsSelected, and an HTML label showing its AnswerText. A tap anywhere on the row calls
 * EvaluationAnswerView_SelectionChanged. Colours switch between light- and dark-theme values.
 */
using NorveLix.Delegates;
using NorveLix.Helpers;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Services.CDTesting.Interface;
using NorveLix.ViewModels.BaseModels;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.IAS;
using NorveLix.Views.MainContent.Profile;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Services.CDTesting;
using Newtonsoft.Json.Linq;
using NorveLix.Helpers.Logging;
using Syncfusion.XForms.Buttons;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            // Loads the XAML-defined layout, so anything declared in the XAML exists only after
            // this call.
            InitializeComponent();
        }

        /// <summary>
        /// The factory runs for each realized item, so every row gets its own grid, radio button
        /// and tap recognizer, with no shared controls. The bound item must expose IsSelected and
        /// AnswerText.
        /// </summary>
        private DataTemplate CreateEvaluationAnswerItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var innerGrid = new Grid
                {
                    StyleId = "EvaluationAnswerViewInnerGridName",
                    ColumnSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The first column is a fixed 40 units wide and holds the radio button.
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                // The star width gives the answer text all remaining width.
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var tapGesture = new TapGestureRecognizer();
                // Tapping the row, not only the radio button, routes to the selection handler.
                tapGesture.Tapped += EvaluationAnswerView_SelectionChanged;
                innerGrid.GestureRecognizers.Add(tapGesture);

                var answerRadioButton = new SfRadioButton
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                answerRadioButton.SetValue(ToggleButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
                answerRadioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
                Grid.SetColumn(answerRadioButton, 0);
                // With two-way binding, checking the button writes back to the item's IsSelected,
                // and model changes update the button.
                answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);
                // The first colour applies in the light theme and the second in the dark theme.
                // The checked and unchecked states use the same pair.
                answerRadioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                answerRadioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                innerGrid.Children.Add(answerRadioButton);

                var tapOverlayLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Text = ""
                };
                Grid.SetColumn(tapOverlayLabel, 0);
                // The empty transparent label spans both columns and is added after the radio
                // button, so it is layered over it.
                Grid.SetColumnSpan(tapOverlayLabel, 2);
                innerGrid.Children.Add(tapOverlayLabel);

                var answerTextLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontFamily = "AvenirLTStd-Roman",
                    FontSize = 14,
                    Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 15, 0, 0) : new Thickness(0, 0, 0, 0),
                    TextType = TextType.Html
                };
                Grid.SetColumn(answerTextLabel, 1);
                answerTextLabel.SetBinding(Label.TextProperty, "AnswerText");
                answerTextLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                // Added last, so in column 1 this label is layered over the overlay label.
                innerGrid.Children.Add(answerTextLabel);

                return innerGrid;
            });
        }
    }
}
