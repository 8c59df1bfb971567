/*
 * Page constructor that only loads the layout declared in its XAML.
 */
using NorveLix.ViewModels.CDTesting;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            // Elements named in the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
