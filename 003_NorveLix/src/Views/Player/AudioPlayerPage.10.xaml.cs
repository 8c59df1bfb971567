using MediaManager;
using MediaManager.Library;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using ContentPage = Xamarin.Forms.ContentPage;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Player\\AudioPlayerPage.xaml")]
    public partial class AudioPlayerPage : ContentPage
    {
    }
}
