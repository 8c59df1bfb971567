/*
 * Defines a Xamarin.Forms content page with build-time compiled XAML and an empty constructor.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
        }
    }
}
