using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    /// <summary>
    /// The profile menu: the member's name and the rows that open contact information, work profile, login information, purchases and, where the membership offers it, CD opt-out.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Builds the page with its ProfileViewModel.
        /// </summary>
        public ProfilePage()
        {
            InitializeComponent();
        }
    }
}
