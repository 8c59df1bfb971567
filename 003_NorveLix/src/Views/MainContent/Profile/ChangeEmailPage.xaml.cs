/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML layout and enables the save
 * button whenever a field's text changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeEmailPage : ContentPage
    {
        public ChangeEmailPage()
        {
            InitializeComponent();
        }

        private void Field_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing here disables the button again, even if the text returns to its earlier
            // value.
            SaveEmailButton.IsEnabled = true;
        }
    }
}
