using NorveLix.Models;
using NorveLix.Repositories.Interface;
using NorveLix.Services.AppData;
using NorveLix.Services.AppData.Interface;
using NorveLix.Services.Library;
using NorveLix.Services.Library.Interface;
using NorveLix.Services.Navigation;
using NorveLix.Services.Navigation.Interface;
using NorveLix.Utils;
using NorveLix.ViewModels.Player;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
    }
}
