/*
 * Builds the item template for a list of answer choices in code, and clears competing choices when
 * one is tapped. Each item is a grid whose radio button writes the item's IsSelected flag through
 * a two-way binding, while a tap on the grid runs the selection handler. The handler reads the
 * tapped grid's binding context and walks its IssueOptions, clearing IsSelected on every option
 * other than the one at SelectedAnswerIndex. The converter for the grid height is looked up by
 * key, first in the page's resources and then in the application's.
 */
using System;
using System.Linq;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\MainContent\\Profile\\CDTestingIssuePage.xaml")]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            InitializeComponent();
        }
        #region EvaluationAnswerView

        /// <summary>
        /// Each item is a grid with a radio button in a fixed 40-unit first column and an HTML
        /// answer label in the star-sized second column. The grid's StyleId is the value the tap
        /// handler checks.
        /// </summary>
        DataTemplate CreateEvaluationAnswerTemplate()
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
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Height is bound to the whole item through a converter found by key, with the
                // grid itself passed as the converter parameter. If the key is not found,
                // FindConverter returns null and the binding has no converter.
                innerGrid.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding(".", converter: FindConverter("AnswerViewInnerGridLabelHeightConverter"), converterParameter: innerGrid));

                var tapGesture = new TapGestureRecognizer();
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
                // This binding is two-way, so checking the radio button sets IsSelected on the
                // option, and clearing IsSelected in the handler unchecks the button again.
                answerRadioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                answerRadioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                answerRadioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                innerGrid.Children.Add(answerRadioButton);

                // This empty transparent label is added after the radio button and spans both
                // columns, so it is drawn above the radio button.
                var overlayLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Text = ""
                };
                Grid.SetColumn(overlayLabel, 0);
                Grid.SetColumnSpan(overlayLabel, 2);
                innerGrid.Children.Add(overlayLabel);

                // Platforms other than Android and iOS get 6 units of top padding; Android and iOS
                // get none.
                var answerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Padding = (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                        ? new Thickness(0, 0, 0, 0)
                        : new Thickness(0, 6, 0, 0),
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontFamily = "AvenirLTStd-Roman",
                    FontSize = 14,
                    TextType = TextType.Html
                };
                Grid.SetColumn(answerLabel, 1);
                answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                innerGrid.Children.Add(answerLabel);

                return innerGrid;
            });
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page-level converter wins
        /// over an application-wide one with the same key. A missing key, or a value that is not an
        /// IValueConverter, gives null.
        /// </summary>
        IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }
            return null;
        }

        void EvaluationAnswerView_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                var grid = (sender as Grid);
                if (grid != null)
                {
                    // This is a direct cast, so a binding context of another type throws. The
                    // empty catch below swallows that and every other exception, and the handler
                    // ends silently.
                    var data = (CDTesting.CDTSQuestionAnswer)grid.BindingContext;
                    var answerOption = data.IssueOptions.ToArray();
                    for (int i = 0; i < answerOption.Length; i++)
                    {
                        // The StyleId test gives the same result on every pass. For grids built by
                        // the template it holds: with three options and SelectedAnswerIndex 1,
                        // options 0 and 2 are cleared and option 1 is left as it is. For any other
                        // grid, all options are cleared. A null StyleId throws here and is caught
                        // below.
                        if (grid.StyleId.Equals("EvaluationAnswerViewInnerGridName"))
                        {
                            if (SelectedAnswerIndex != i)
                            {
                                answerOption[i].IsSelected = false;
                            }
                        }
                        else
                        {
                            answerOption[i].IsSelected = false;
                        }
                    }
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
