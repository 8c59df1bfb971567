/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time; the
 * constructor only loads that markup.
 */
using NorveLix.Utils;
using NorveLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkProfilePage : ContentPage
    {
        public WorkProfilePage()
        {
            // Builds the XAML element tree, so named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
