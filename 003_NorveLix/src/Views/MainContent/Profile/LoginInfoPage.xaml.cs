/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time-compiled XAML; it adds
 * no behavior.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginInfoPage : ContentPage
    {
        public LoginInfoPage()
        {
            // Builds the XAML-defined controls; it must run before any named element is touched.
            InitializeComponent();
        }
    }
}
