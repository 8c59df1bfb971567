/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Action_Sheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Actionsheet : ContentPage
    {
        public Actionsheet()
        {
            // Builds the XAML-declared content; named elements are unavailable before this call.
            InitializeComponent();
        }
    }
}
