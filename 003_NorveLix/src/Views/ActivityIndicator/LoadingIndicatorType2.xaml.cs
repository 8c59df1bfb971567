/*
 * Xamarin.Forms page whose layout is defined wholly in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.ActivityIndicator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingIndicatorType2 : ContentPage
    {
        public LoadingIndicatorType2()
        {
            // Builds the view tree declared in XAML and assigns it to this page.
            InitializeComponent();
        }
    }
}
