/*
 * Declares a Xamarin.Forms page whose content comes from its build-time compiled XAML; the
 * constructor only builds that markup.
 */
using NorveLix.Common;
using NorveLix.ViewModels.CDTesting;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssueAndroid : ContentPage
    {
        public CDTestingIssueAndroid()
        {
            // Creates the XAML elements; fields for named elements stay null until this call.
            InitializeComponent();
        }
    }
}
