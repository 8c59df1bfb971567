using MediaManager;
using MediaManager.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
        
    }
}
