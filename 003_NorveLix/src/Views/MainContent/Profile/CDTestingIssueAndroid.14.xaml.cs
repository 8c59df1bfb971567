/*
 * A Xamarin.Forms page whose layout is defined in XAML, compiled at build time.
 */
using NorveLix.ViewModels.MainContent.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssueAndroid : ContentPage
    {
        public CDTestingIssueAndroid()
        {
            // Builds the XAML-defined controls; any later code using named elements must follow
            // this call.
            InitializeComponent();
        }
    }
}
