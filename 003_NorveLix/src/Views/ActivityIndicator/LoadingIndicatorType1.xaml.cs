/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.ActivityIndicator
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingIndicatorType1 : ContentPage
    {
        public LoadingIndicatorType1()
        {
            InitializeComponent();
        }
    }
}
