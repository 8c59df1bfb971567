/*
 * Builds the page and the per-row layout for a list of selectable answers. The constructor loads
 * the page's XAML layout. LoadDataTemplate returns a template whose factory makes a fresh
 * two-column grid for each bound item. Each grid shows a radio button two-way bound to the item's
 * IsSelected, and that item's AnswerText rendered as HTML. Tapping the row raises
 * EvaluationAnswerView_SelectionChanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Services;
using NorveLix.Templates.Cells;
using NorveLix.ViewModels.Base;
using NorveLix.ViewModels.Profile;
using ApiSDK.Helpers;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Models;
using NorveLix.Constants;
using NorveLix.Controls;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {

        public CDTestingIssuePage()
        {
            // Creates the controls declared in the page's XAML, so no named XAML element is usable
            // before this call.
            InitializeComponent();
        }

        private DataTemplate LoadDataTemplate()
        {
            // The lambda runs once per displayed item, so each row gets its own grid, gesture
            // recognizer and bindings rather than sharing instances.
            return new DataTemplate(() =>
            {

                // The tap recognizer is attached to the whole grid, so a tap anywhere in the row
                // raises the handler with the grid as sender.
                TapGestureRecognizer evlnswerViewInnerGrid = new TapGestureRecognizer();
                evlnswerViewInnerGrid.Tapped += EvaluationAnswerView_SelectionChanged;

                // The fixed 40-unit first column holds the radio button, and the star column gives
                // all remaining width to the answer text.
                Grid evaluationAnswerViewInnerGrid = new Grid
                {
                    StyleId = "EvaluationAnswerViewInnerGridName",
                    ColumnSpacing = 0,
                    ColumnDefinitions = { new ColumnDefinition { Width = 40 }, new ColumnDefinition { Width = GridLength.Star } },
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                evaluationAnswerViewInnerGrid.GestureRecognizers.Add(evlnswerViewInnerGrid);

                var day = new SfRadioButton
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontSize = 10,
                };
                Grid.SetColumn(day, 0);
                // TwoWay lets a toggle on the button write back to IsSelected, and a change to
                // IsSelected update the button.
                day.SetBinding(SfRadioButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                // The first colour applies in the light theme and the second in the dark theme.
                day.SetAppThemeColor(SfRadioButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                day.SetAppThemeColor(SfRadioButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                evaluationAnswerViewInnerGrid.Children.Add(day);

                Label tempFirstlabelrow = new Label()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Text = ""
                };
                // Added after the radio button and spanning both columns, this empty transparent
                // label is layered above the radio button in the grid's drawing order.
                Grid.SetColumn(tempFirstlabelrow, 0);
                Grid.SetColumnSpan(tempFirstlabelrow, 2);
                evaluationAnswerViewInnerGrid.Children.Add(tempFirstlabelrow);

                // On iOS the 15-unit top padding shifts the text down, while other platforms get
                // no padding.
                Label evaluationAnswerText = new Label()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 14,
                    FontFamily = "AvenirMedium",
                    Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 15, 0, 0) : new Thickness(0, 0, 0, 0),
                };
                Grid.SetColumn(evaluationAnswerText, 1);
                evaluationAnswerText.SetBinding(Label.TextProperty, "AnswerText");
                evaluationAnswerText.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
                evaluationAnswerText.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                // HTML text type means markup in AnswerText is rendered rather than shown as
                // literal tags.
                evaluationAnswerText.SetValue(Label.TextTypeProperty, TextType.Html);
                evaluationAnswerViewInnerGrid.Children.Add(evaluationAnswerText);

                return evaluationAnswerViewInnerGrid;
            });
        }
    }
}
