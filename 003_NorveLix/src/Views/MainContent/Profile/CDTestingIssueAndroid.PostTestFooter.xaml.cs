/*
 * Builds, in code, the footer shown under the post-test list: a two-column grid that puts SAVE and
 * SUBMIT side by side and a RE-TAKE button across both columns in the same row. Nearly every
 * property is bound by name to the inherited binding context, so the view model decides
 * visibility, commands and the submit label, and three converters fetched as resources turn
 * validity flags into colors. The whole grid appears only while IsPostTestSubmitAllowed is true,
 * and each button has its own visibility flag on top of that.
 */
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// Builds the post-test SAVE / SUBMIT / RE-TAKE buttons (the post-test list footer).
        /// </summary>
        private object CreatePostTestButtonsView()
        {
            Grid grid = new Grid();
            // A new name scope on the grid lets the three buttons be registered and looked up by
            // name from this grid.
            NameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);

            SfButton saveButton = new SfButton();
            SfButton submitButton = new SfButton();
            Button retakeButton = new Button();

            ((INameScope)nameScope).RegisterName("PostTestSaveBtn", saveButton);
            // StyleId gets the registered name only when it is still null, so an identifier set
            // earlier is kept.
            if (saveButton.StyleId == null) {
                saveButton.StyleId = "PostTestSaveBtn";
            }
            ((INameScope)nameScope).RegisterName("PostTestSubmitBtn", submitButton);
            if (submitButton.StyleId == null) {
                submitButton.StyleId = "PostTestSubmitBtn";
            }
            ((INameScope)nameScope).RegisterName("PostTestRetakeBtn", retakeButton);
            if (retakeButton.StyleId == null) {
                retakeButton.StyleId = "PostTestRetakeBtn";
            }

            // "1*,1*" splits the width into two equal columns; two rows are declared, but every
            // child here is placed in row 0.
            grid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("1*,1*"));
            grid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,*"));
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPostTestSubmitAllowed"));

            // Background, border color and text color of SAVE all follow IsPostSaveValid through
            // converters; each FindResource result is cast to IValueConverter, so a missing or
            // wrongly typed resource fails here.
            saveButton.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostSaveValid", converter: (IValueConverter)FindResource("PostTestButtonBackgroundColorConverter")));
            saveButton.SetValue(View.MarginProperty, new Thickness(10d, 10d, 10d, 20d));
            saveButton.SetValue(Grid.ColumnProperty, 0);
            saveButton.SetValue(Grid.RowProperty, 0);
            // The SfBorder corner radius takes a Thickness, so 10 rounds all four corners equally.
            saveButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10d));
            saveButton.SetValue(SfButton.BorderWidthProperty, 2d);
            saveButton.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostSaveValid", converter: (IValueConverter)FindResource("TestBorderColorConverter")));
            saveButton.SetBinding(SfButton.CommandProperty, new Binding("SavePostTest"));
            saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPostTestSaveButtonVisible"));
            saveButton.SetValue(SfButton.TextProperty, "SAVE");
            saveButton.SetBinding(SfButton.TextColorProperty, new Binding("IsPostSaveValid", converter: (IValueConverter)FindResource("PostTestButtonsTextColorConverter")));
            grid.Children.Add(saveButton);

            // SUBMIT mirrors SAVE but keys its colors on IsPostTestValid, and its label comes from
            // SubmitButtonText instead of a fixed string.
            submitButton.SetBinding(SfButton.BackgroundColorProperty, new Binding("IsPostTestValid", converter: (IValueConverter)FindResource("PostTestButtonBackgroundColorConverter")));
            submitButton.SetValue(View.MarginProperty, new Thickness(10d, 10d, 10d, 20d));
            submitButton.SetValue(Grid.ColumnProperty, 1);
            submitButton.SetValue(Grid.RowProperty, 0);
            submitButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10d));
            submitButton.SetValue(SfButton.BorderWidthProperty, 2d);
            submitButton.SetBinding(SfButton.BorderColorProperty, new Binding("IsPostTestValid", converter: (IValueConverter)FindResource("TestBorderColorConverter")));
            submitButton.SetBinding(SfButton.CommandProperty, new Binding("SubmitPostTest"));
            submitButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPostTestSubmitButtonVisible"));
            submitButton.SetBinding(SfButton.TextProperty, new Binding("SubmitButtonText"));
            submitButton.SetBinding(SfButton.TextColorProperty, new Binding("IsPostTestValid", converter: (IValueConverter)FindResource("PostTestButtonsTextColorConverter")));
            grid.Children.Add(submitButton);

            // RE-TAKE is a plain Button with a fully transparent background (alpha 0), and
            // SetAppThemeColor applies the first color in the light theme and the second in the
            // dark theme.
            retakeButton.SetValue(VisualElement.BackgroundColorProperty, new Color(1d, 1d, 1d, 0d));
            retakeButton.SetAppThemeColor(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            retakeButton.SetValue(Button.BorderWidthProperty, 2d);
            retakeButton.SetValue(View.MarginProperty, new Thickness(10d, 10d, 10d, 20d));
            retakeButton.SetValue(Grid.ColumnProperty, 0);
            // Spanning both columns in row 0 makes RE-TAKE sit over the same cells as SAVE and
            // SUBMIT, so the visibility flags decide which buttons the user sees there.
            retakeButton.SetValue(Grid.ColumnSpanProperty, 2);
            retakeButton.SetValue(Grid.RowProperty, 0);
            retakeButton.SetValue(Button.CornerRadiusProperty, 10);
            retakeButton.SetBinding(Button.CommandProperty, new Binding("RetakePostTest"));
            retakeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPostTestRetakeButtonVisible"));
            retakeButton.SetValue(Button.TextProperty, "RE-TAKE");
            retakeButton.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));
            grid.Children.Add(retakeButton);

            // The grid is returned as object, and its bindings resolve against whatever binding
            // context it inherits once the caller attaches it.
            return grid;
        }
    }
}
