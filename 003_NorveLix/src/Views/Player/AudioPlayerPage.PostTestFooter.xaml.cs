/*
 * Builds the footer under a post-test on the audio player page: a grid with save, submit and
 * retake buttons whose visibility, text, colors and commands all come from bindings. Visibility
 * and submit text bind explicitly to PlayerPageViewModel. Commands and validity-driven colors have
 * no source, so they resolve against the inherited BindingContext. Converters are looked up by key
 * in the page resources first, then the application resources.
 */
using NorveLix.Utils;
using NorveLix.ViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        /// <summary>
        /// Returns the page-level entry when the key exists there, so it shadows an application
        /// entry with the same key. A key found in neither dictionary yields null, and the `as
        /// IValueConverter` casts at call sites then give a binding with no converter.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The null-conditional guards the case where no Application instance exists yet.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private View InitializePostTestView()
        {
            Grid mainGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("1*,1*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*")
            };
            // The whole footer, with all three buttons, is hidden unless IsPostTestSubmitAllowed
            // is true.
            mainGrid.SetBinding(Grid.IsVisibleProperty, new Binding("IsPostTestSubmitAllowed", source: PlayerPageViewModel));
            mainGrid.MinimumHeightRequest = 44;
            SfButton PostTestSaveBtn = new SfButton
            {
                Margin = new Thickness(10,10,10,20)
            };
            Grid.SetRow(PostTestSaveBtn, 0);
            Grid.SetColumn(PostTestSaveBtn, 0);
            // IsPostSaveValid drives background, border and text color through converters, so the
            // save button's look follows save validity.
            PostTestSaveBtn.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostSaveValid",converter:FindResource("PostTestButtonBackgroundColorConverter") as IValueConverter));
            PostTestSaveBtn.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostSaveValid",converter:FindResource("TestBorderColorConverter") as IValueConverter));
            PostTestSaveBtn.BorderWidth= 2;
            // The command is resolved from the button's inherited BindingContext, not from
            // PlayerPageViewModel directly.
            PostTestSaveBtn.SetBinding(SfButton.CommandProperty, new Binding("SavePostTest"));
            PostTestSaveBtn.CornerRadius = new Thickness(10);
            PostTestSaveBtn.StyleId = "PostTestSaveBtn";
            PostTestSaveBtn.SetBinding(SfButton.IsVisibleProperty, new Binding("IsPostTestSaveButtonVisible", source: PlayerPageViewModel));
            PostTestSaveBtn.Text = "SAVE";
            PostTestSaveBtn.SetBinding(SfButton.TextColorProperty, new Binding("IsPostSaveValid", converter: FindResource("PostTestButtonsTextColorConverter") as IValueConverter));

            SfButton PostTestSubmitBtn = new SfButton
            {
                Margin = new Thickness(10,10,10,20)
            };
            Grid.SetRow(PostTestSubmitBtn, 0);
            Grid.SetColumn(PostTestSubmitBtn, 1);
            // Submit styling keys off IsPostTestValid rather than IsPostSaveValid, so save and
            // submit can look enabled independently.
            PostTestSubmitBtn.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostTestValid",converter:FindResource("PostTestButtonBackgroundColorConverter") as IValueConverter));
            PostTestSubmitBtn.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostTestValid",converter:FindResource("TestBorderColorConverter") as IValueConverter));
            PostTestSubmitBtn.BorderWidth= 2;
            PostTestSubmitBtn.SetBinding(SfButton.CommandProperty, new Binding("SubmitPostTest"));
            PostTestSubmitBtn.CornerRadius = new Thickness(10);
            PostTestSubmitBtn.StyleId = "PostTestSubmitBtn";
            PostTestSubmitBtn.SetBinding(SfButton.IsVisibleProperty, new Binding("IsPostTestSubmitButtonVisible", source: PlayerPageViewModel));
            // Unlike the fixed save and retake labels, the submit label comes from the view model.
            PostTestSubmitBtn.SetBinding(SfButton.TextProperty, new Binding("SubmitButtonText",source:PlayerPageViewModel));
            PostTestSubmitBtn.SetBinding(SfButton.TextColorProperty, new Binding("IsPostTestValid", converter: FindResource("PostTestButtonsTextColorConverter") as IValueConverter));

            Button PostTestRetakeBtn = new Button
            {
                Margin = new Thickness(10, 10, 10, 20),
                BackgroundColor = Color.Transparent,
            };
            // Retake occupies row 0 across both columns, the same cells as save and submit.
            // Whether they overlap on screen depends only on their visibility bindings.
            Grid.SetRow(PostTestRetakeBtn, 0);
            Grid.SetColumn(PostTestRetakeBtn, 0);
            Grid.SetColumnSpan(PostTestRetakeBtn, 2);
            // The first color applies in the light theme and the second in the dark theme.
            PostTestRetakeBtn.SetOnAppTheme(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            PostTestRetakeBtn.SetBinding(Button.CommandProperty, new Binding("RetakePostTest"));
            PostTestRetakeBtn.BorderWidth = 2;
            PostTestRetakeBtn.CornerRadius = 10;
            PostTestRetakeBtn.StyleId = "PostTestRetakeBtn";
            PostTestRetakeBtn.SetBinding(Button.IsVisibleProperty, new Binding("IsPostTestRetakeButtonVisible", source: PlayerPageViewModel));
            PostTestRetakeBtn.Text = "RE-TAKE";
            PostTestRetakeBtn.SetOnAppTheme(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));

            // Children added later draw above earlier ones in shared cells, so retake sits on top
            // of save and submit.
            mainGrid.Children.Add(PostTestSaveBtn);
            mainGrid.Children.Add(PostTestSubmitBtn);
            mainGrid.Children.Add(PostTestRetakeBtn);

            return mainGrid;
        }        
    }
}
