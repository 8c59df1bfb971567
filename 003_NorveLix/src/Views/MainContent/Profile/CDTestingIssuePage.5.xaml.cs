#pragma warning disable RCS1036 // Remove unnecessary blank line.
using NorveLix.Services.Abstraction;
using NorveLix.ViewModels;
using Connectivity.Plugin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
    }
}
