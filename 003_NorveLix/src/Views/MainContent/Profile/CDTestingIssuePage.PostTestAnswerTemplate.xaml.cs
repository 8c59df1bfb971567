/*
 * Builds in code the item template for post-test answers on this page. Each item is a grid with a
 * 40-unit radio-button column and a star-sized answer column, plus a transparent label covering
 * both. A tap anywhere on the grid goes to PostestAnswerView_SelectionChanged. Converters come
 * from FindStaticResource, which checks the page's resources before the application's.
 */
using NorveLix.ViewModels.CDTesting;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate, and its lambda runs once for
        /// every item that gets built.
        /// </summary>
        private DataTemplate PostTestAnswerTemplate => new DataTemplate(() =>
        {
            var grid = new Grid
            {
                StyleId = "PostAnswerViewInnerGridName",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0)
            };
            // Each item gets its own name scope, so the same name can be registered in every item
            // without clashing.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            ((INameScope)nameScope).RegisterName("PostAnswerViewInnerGridName", grid);

            // The recognizer sits on the grid itself, so taps on either column reach the handler.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += PostestAnswerView_SelectionChanged;
            grid.GestureRecognizers.Add(tapGesture);

            // This is null when the key is in neither dictionary or the value is not a converter,
            // and the bindings then have no converter.
            var answerColorConverter = FindStaticResource("CDTestingTestAnswerColorConverter") as IValueConverter;

            var radioButton = new SfRadioButton
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 10
            };
            Grid.SetColumn(radioButton, 0);
            // Two-way binding writes a check made by the user back to the item's IsSelected.
            radioButton.SetBinding(SfRadioButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
            // Binding "." hands the whole answer item to the converter. The parameter is Submitted
            // as read now, so it is a fixed value for this item, or null when the context is not
            // the view model or PostTest is null.
            radioButton.SetBinding(SfRadioButton.CheckedColorProperty, new Binding(".",
                converter: answerColorConverter,
                converterParameter: (BindingContext as CDTestingIssueViewModel)?.PostTest?.Submitted));
            radioButton.SetBinding(SfRadioButton.UncheckedColorProperty, new Binding(".",
                converter: answerColorConverter,
                converterParameter: (BindingContext as CDTestingIssueViewModel)?.PostTest?.Submitted));
            grid.Children.Add(radioButton);

            // The empty, transparent label spans both columns and is added after the radio button,
            // so it is drawn above it.
            var overlayLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Text = ""
            };
            Grid.SetColumn(overlayLabel, 0);
            Grid.SetColumnSpan(overlayLabel, 2);
            grid.Children.Add(overlayLabel);

            var answerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                FontFamily = "AvenirMedium",
                FontSize = 14,
                LineHeight = 1.2,
                TextType = TextType.Html,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 15, 0, 0) : new Thickness(0, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(answerLabel, 1);
            answerLabel.SetBinding(Label.TextProperty, new Binding(".",
                converter: FindStaticResource("TestAnswerFormattingConverter") as IValueConverter));
            // The text is blue under the light theme and white under the dark theme.
            answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            grid.Children.Add(answerLabel);

            return grid;
        });

        /// <summary>
        /// Looks up the key in the page's resources first, then in the application's resources, and
        /// returns null if neither has it.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
