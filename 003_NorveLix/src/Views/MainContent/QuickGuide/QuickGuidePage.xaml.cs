/*
 * Shows the quick guide page from compiled XAML and sets its header's title and close button.
 */
using NorveLix.ViewModels.QuickGuide;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.QuickGuide
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickGuidePage : ContentPage
    {
        public QuickGuidePage()
        {
            InitializeComponent();

            // HeaderView is usable only after InitializeComponent has loaded the XAML.
            HeaderView.setTitle("Quick Guide");
            HeaderView.showCloseBtn();
        }
    }
}
