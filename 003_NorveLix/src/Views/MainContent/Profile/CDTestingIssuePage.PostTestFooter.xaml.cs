/*
 * Builds the footer shown under the post-test list: a grid holding SAVE, SUBMIT and RE-TAKE
 * buttons whose visibility, colors, text and commands all come from bindings rather than from
 * code. The bindings name properties as strings and resolve against the BindingContext the grid
 * inherits once placed, so renaming those properties breaks them without a compile error. SAVE and
 * SUBMIT sit side by side in row 0, while RE-TAKE spans both columns of that same row, so the
 * visibility properties alone decide which buttons show together.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Builds the post-test SAVE / SUBMIT / RE-TAKE buttons (the post-test list footer).
        /// </summary>
        internal object CreatePostTestButtonsView()
        {
            // Two equal star columns split the width in half; MinimumHeightRequest keeps the
            // footer at least 44 units tall.
            Grid submitGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}},
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Star)}, new RowDefinition { Height = new GridLength(1, GridUnitType.Star)}},
                MinimumHeightRequest = 44,
            };
            // Hiding the grid hides all three buttons, so their own visibility bindings only take
            // effect while IsPostTestSubmitAllowed is true.
            submitGrid.SetBinding(VisualElement.IsVisibleProperty, "IsPostTestSubmitAllowed");

            SfButton submitBtn = new SfButton
            {
                StyleId = "PostTestSaveBtn",
                Margin = new Thickness(10, 10, 10, 20),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new Thickness(10),
                BorderWidth = 2,
                Text = "SAVE",
            };
            // Background, border and text color all derive from IsPostSaveValid through converters
            // looked up by key, so the button's look follows that flag.
            submitBtn.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostSaveValid", converter: FindConverter("PostTestButtonBackgroundColorConverter")));
            Grid.SetColumn(submitBtn, 0);
            Grid.SetRow(submitBtn, 0);
            submitBtn.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostSaveValid", converter: FindConverter("TestBorderColorConverter")));
            submitBtn.SetBinding(SfButton.CommandProperty, "SavePostTest");
            submitBtn.SetBinding(VisualElement.IsVisibleProperty, "IsPostTestSaveButtonVisible");
            submitBtn.SetBinding(SfButton.TextColorProperty, new Binding("IsPostSaveValid", converter: FindConverter("PostTestButtonsTextColorConverter")));

            submitGrid.Children.Add(submitBtn);

            SfButton submitBtn1 = new SfButton
            {
                StyleId = "PostTestSubmitBtn",
                Margin = new Thickness(10, 10, 10, 20),
                CornerRadius = new Thickness(10),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderWidth = 2,
            };
            // Styled like SAVE but driven by IsPostTestValid, and its label comes from
            // SubmitButtonText instead of a fixed string.
            submitBtn1.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostTestValid", converter: FindConverter("PostTestButtonBackgroundColorConverter")));
            Grid.SetColumn(submitBtn1, 1);
            Grid.SetRow(submitBtn1, 0);
            submitBtn1.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostTestValid", converter: FindConverter("TestBorderColorConverter")));
            submitBtn1.SetBinding(SfButton.CommandProperty, "SubmitPostTest");
            submitBtn1.SetBinding(VisualElement.IsVisibleProperty, "IsPostTestSubmitButtonVisible");
            submitBtn1.SetBinding(SfButton.TextProperty, "SubmitButtonText");
            submitBtn1.SetBinding(SfButton.TextColorProperty, new Binding("IsPostTestValid", converter: FindConverter("PostTestButtonsTextColorConverter")));

            submitGrid.Children.Add(submitBtn1);

            // An alpha of 0 makes the background fully transparent, so only the themed border and
            // text outline the button.
            var retakeBtn = new Button
            {
                StyleId = "PostTestRetakeBtn",
                BackgroundColor = new Color(1, 1, 1, 0),
                BorderWidth = 2,
                Margin = new Thickness(10, 10, 10, 20),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10,
                Text = "RE-TAKE",
            };
            // The first color applies in the light theme and the second in the dark theme.
            retakeBtn.SetOnAppTheme(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            Grid.SetColumn(retakeBtn, 0);
            // Spanning both columns of row 0 places RE-TAKE over the cells that SAVE and SUBMIT
            // use.
            Grid.SetColumnSpan(retakeBtn, 2);
            Grid.SetRow(retakeBtn, 0);
            retakeBtn.SetBinding(Button.CommandProperty, "RetakePostTest");
            retakeBtn.SetBinding(VisualElement.IsVisibleProperty, "IsPostTestRetakeButtonVisible");
            retakeBtn.SetOnAppTheme(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));

            submitGrid.Children.Add(retakeBtn);

            return submitGrid;
        }
    }
}
