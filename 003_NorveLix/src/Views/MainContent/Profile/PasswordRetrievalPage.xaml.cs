using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    /// <summary>
    /// Tells the member how to retrieve a forgotten password; Cancel returns to the login information.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordRetrievalPage : ContentPage
    {
        /// <summary>
        /// Builds the page with its PasswordRetrievalViewModel.
        /// </summary>
        public PasswordRetrievalPage()
        {
            InitializeComponent();
        }
    }
}
