/*
 * A Xamarin.Forms page whose whole layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDOptoutPage : ContentPage
    {
        public CDOptoutPage()
        {
            // Builds the XAML layout; its named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
