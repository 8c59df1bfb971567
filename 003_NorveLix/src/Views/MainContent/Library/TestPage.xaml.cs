/*
 * Code-behind for a page that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : ContentPage
    {
        public TestPage()
        {
            InitializeComponent();
        }
    }
}
